using System;
using Android;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using DrateTix.Droid2.Components;
using DrateTix.Droid2.Utils;
using DrateTix.Core.Translations;

namespace DrateTix.Droid2.Fragments
{
    /// <summary>
    /// Header row of the search list: forwards the cancel tap and the keyboard search action to the
    /// fragment through the listener interface.
    /// </summary>
    public class SearchHeaderViewHolder : RecyclerView.ViewHolder, View.IOnClickListener, TextView.IOnEditorActionListener
    {
        #region Control Init
        public EditText SearchEditText { get; set; }
        public TextView CancelTxt { get; set; }

        /// An interface instance used for calling methods inside the fragment from this view holder. 
        private ISearchHeaderViewHolderClicks _MListener;

        public SearchHeaderViewHolder(View itemView, ISearchHeaderViewHolderClicks listener) : base(itemView)
        {
            _MListener = listener;
            SearchEditText = itemView.FindViewById<EditText>(Resource.Id.searchEdt);
            CancelTxt = itemView.FindViewById<TextView>(Resource.Id.searchCancel);

            // The holder itself handles both events, so the listener must be set before any of
            // them fire.
            SearchEditText.SetOnEditorActionListener(this);
            CancelTxt.SetOnClickListener(this);
        }
        #endregion

        #region Use Control
        /// Method for using clicks in the view parent.
        /// view: The view that was clicked.
        public void OnClick(View view)
        {
            var id = view.Id;
            // Only the cancel view is registered with this handler, but the id check keeps other
            // views from calling the fragment by mistake.
            if (id == Resource.Id.searchCancel)
            {
                _MListener.OnCancelBtnClick(CancelTxt);
            }
        }

        /// Method for use the search button click inside the edit text.
        public bool OnEditorAction(TextView v, [GeneratedEnum] Android.Views.InputMethods.ImeAction actionId, Android.Views.KeyEvent e)
        {
            //event when is clicked the "Search/Enter" button
            if ((actionId == Android.Views.InputMethods.ImeAction.Search) && (v.Id == Resource.Id.searchEdt))
            {
                // Only the Search action on the search field reaches the fragment; Enter or other
                // actions are dropped.
                _MListener.OnSearchEditTextEditorAction(SearchEditText, actionId, e);
            }

            // Always returns true, so every editor action is treated as consumed, including ones
            // that were ignored above.
            return true;
        }
        #endregion

        #region Fill Control With Data
        /// Method used to fill the view with data.
        /// searchString: The string to put in the search text. 
        /// assets: Object com file of the app.
        public void Init(string searchString, Android.Content.Res.AssetManager assets)
        {
            // Init the custom text view
            CustomEditText.InitCustomEditText(SearchEditText, assets, "", 15);
            //Add the string to the search edit text
            SearchEditText.Text = searchString;
            //Init the custom text view of the cancel btn
            CustomTextView.InitCustomTextView(CancelTxt, assets, Texts.Cancel, true, 13.3f, Colors.PinkishGreyColorCode);
        }
        #endregion
    }
}
