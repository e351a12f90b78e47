/*
 * Binds the profile row for choosing a global topic. It shows a styled label and a spinner filled
 * with the topic labels, and preselects the topic stored in Settings.GlobalTopicId.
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
    public class GlobalTopicProfileSpinnerViewHolder : RecyclerView.ViewHolder
    {
        public TextView Lable;
        public Spinner Spinner;

        public GlobalTopicProfileSpinnerViewHolder(View itemView, Action<object, AdapterView.ItemSelectedEventArgs> spinnerItemSelected) : base(itemView)
        {
            Lable = itemView.FindViewById<TextView>(Resource.Id.lable);
            Spinner = itemView.FindViewById<Spinner>(Resource.Id.spinner);
            // The selection handler is attached once, when the holder is built. Init only refills
            // the adapter, so rebinding the row does not add more subscriptions.
            Spinner.ItemSelected += spinnerItemSelected.Invoke;
        }

        public void Init(List<GlobalTopicResume> globalTopics, MainActivity mainActivity)
        {
            Lable.InitCustomTextView(mainActivity.Assets, Texts.MyPlatforms, false, 11.7f, Utils.Colors.GreyishColorCode);
            // Labels keep the order of globalTopics, so a spinner position is also an index into
            // that list. A null Label shows as an empty entry.
            List<string> _Lables = globalTopics.Select(x => x.Label ?? string.Empty).ToList();
            ArrayAdapter arrayAdapter = new ArrayAdapter(mainActivity, Resource.Layout.layout_spinner_item, _Lables);
            Spinner.Adapter = arrayAdapter;
            // FindIndex gives the position of the first topic whose Id equals
            // Settings.GlobalTopicId, or -1 when no topic matches.
            Spinner.SetSelection(globalTopics.FindIndex(x => x.Id == Settings.GlobalTopicId));
        }
    }
}
