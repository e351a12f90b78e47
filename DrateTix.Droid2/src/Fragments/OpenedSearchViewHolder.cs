/*
 * Wraps one search-suggestion row. The constructor finds the row's label and registers itself as
 * the label's click listener. A click passes that label to the listener given at construction,
 * which reads the search text from the label's Tag.
 */
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using DrateTix.Droid2.Components;
using DrateTix.Droid2.Utils;

namespace DrateTix.Droid2.Fragments
{
    public class OpenedSearchViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        private ISearchOpenedViewHoldersClicks _MListener;
        public TextView Label;
        public OpenedSearchViewHolder(View itemView, ISearchOpenedViewHoldersClicks listener) : base(itemView)
        {
            _MListener = listener;


            Label = itemView.FindViewById<TextView>(Resource.Id.SearchOpened_Search);

            Label.SetOnClickListener(this);

        }

        public void OnClick(View view)
        {
            _MListener.OnSearchCellClick(Label);
        }
    }
}
