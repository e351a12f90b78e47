/*
 * Binds the profile row for choosing the app language. It shows a label and a spinner of language
 * labels, and preselects the language whose Code matches Settings.LanguageCode.
 */
using System;

using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using KBSuite.ApiMobileDTO;
using System.Collections.Generic;
using DrateTix.Core.Helpers;
using DrateTix.Droid2.Components;
using DrateTix.Core.Translations;
using System.Linq;

namespace DrateTix.Droid2.Fragments
{
    public class LanguageProfileSpinnerViewHolder : RecyclerView.ViewHolder
    {
        public TextView Lable;
        public Spinner Spinner;

        public LanguageProfileSpinnerViewHolder(View itemView, Action<object, AdapterView.ItemSelectedEventArgs> spinnerItemSelected) : base(itemView)
        {
            Lable = itemView.FindViewById<TextView>(Resource.Id.lable);
            Spinner = itemView.FindViewById<Spinner>(Resource.Id.spinner);
            // Subscribed once per holder at construction. Init can run again on a recycled row
            // without adding the handler a second time.
            Spinner.ItemSelected += spinnerItemSelected.Invoke;
        }

        public void Init(List<Language> languages, MainActivity mainActivity)
        {
            Lable.InitCustomTextView(mainActivity.Assets, Texts.Languages, false, 11.7f, Utils.Colors.GreyishColorCode);
            // Spinner positions follow the order of languages, which is what lets the FindIndex
            // result below work as a selection index.
            List<string> _Lables = languages.Select(x => x.Label).ToList();
            ArrayAdapter arrayAdapter = new ArrayAdapter(mainActivity, Resource.Layout.layout_spinner_item, _Lables);
            Spinner.Adapter = arrayAdapter;
            Spinner.SetSelection(languages.FindIndex(x => x.Code == Settings.LanguageCode));
        }
    }
}
