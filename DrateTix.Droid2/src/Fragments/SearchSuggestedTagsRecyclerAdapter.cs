/*
 * Fills the suggested-tags grid from its own copy of a tag list, inflating one SearchTagViewHolder
 * per tag and acting as every holder's click listener. Binding sizes each cell from the width of
 * the recycler found in the view passed at construction. Tapping a tag opens a tag result screen
 * for that tag's id.
 */
using System.Collections.Generic;
using Android.OS;
using AndroidX.Fragment.App;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using DrateTix.Core.Utils;
using DrateTix.Droid2.Components;
using DrateTix.Droid2.Utils;
using KBSuite.ApiMobileDTO;

namespace DrateTix.Droid2.Fragments
{
    public class SearchSuggestedTagsRecyclerAdapter : RecyclerView.Adapter, ISearchTagViewHolderClick
    {
        private View _MainFragment;
        private int _TagId;
        List<Tag> Data = new List<Tag>();
        private MainActivity _MainActivity;

        public SearchSuggestedTagsRecyclerAdapter(int tagId, View mainFragment, MainActivity activity, List<Tag> data)
        {
            _TagId = tagId;
            _MainFragment = mainFragment;
            // Keeps a copy of the caller's list, which holds the loaded tags, so clearing it here
            // leaves the caller's data alone.
            Data = new List<Tag>(data);
            _MainActivity = activity;
        }

        public override int ItemCount
        {
            get
            {
                return Data.Count;
            }
        }


        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View rowView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.search_suggestionList_item, parent, false);
            return new SearchTagViewHolder(rowView, this);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var tag = Data[position];
            // The recycler is looked up in the view given at construction; if it isn't found
            // there, the cell keeps the layout parameters it was inflated with.
            var searchRecycler = _MainFragment.FindViewById<RecyclerView>(Resource.Id.Search_SuggestedTagsRecycler);
            if (searchRecycler != null)
            {
                int gridWidth = searchRecycler.Width;
                var cellLayoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);

                // The height is half the grid's width minus 10 pixels, so a 1080-pixel-wide grid
                // gives 530-pixel-tall cells, in line with the two-column grid the page fragment
                // sets.
                cellLayoutParams.Height = gridWidth / 2 - 10;
                holder.ItemView.LayoutParameters = cellLayoutParams;

            }

            SearchTagViewHolder viewHolder = holder as SearchTagViewHolder;
            viewHolder.Init(tag, _MainActivity.Assets);


        }

        public void UpdateAdapter(List<Tag> newData)
        {    
            // Clears the adapter's own copy before switching to a copy of the new list, so the
            // lists the fragment passed in stay as they are.
            Data.Clear();  
            Data = new List<Tag>(newData);
   
            NotifyDataSetChanged();
        }

        public void OnSearchTagClick(View view)
        {
            // Reads back the id that SearchTagViewHolder.Init stored in the label's Tag; the
            // holder always passes the label, even when the image was tapped.
            int tagId = System.Convert.ToInt32(view.Tag);

            Fragment menuItemFragment = new MenuItemResultFragment(_MainActivity, new MenuItem() { Id = tagId, Type = eMenuItemType.Tag });
            _MainActivity.NavigateToFragment(menuItemFragment, "MenuItemResultFragment");
        }
    }
}
