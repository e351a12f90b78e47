/*
 * Drives the opened-search list. Position 0 is always the search header. When the data is flagged
 * as having no result, position 1 is an empty-state row; otherwise two section rows bracket the
 * recent searches and then the trending searches. GetItemViewType, ItemCount and
 * PopulateSectionAndSearchViewHolder must compute the same layout from Datas, so that the view
 * type chosen for a position matches the holder that binding later casts. The adapter is also the
 * click listener for every holder it creates, turning cell taps, the editor action, cancel and the
 * clear-history dialog into navigation or a refresh through the owning fragment.
 */
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using DrateTix.Droid2.Components;
using DrateTix.Droid2.Components.ViewHolders;
using DrateTix.Droid2.Utils;
using System;
using System.Linq;
using DrateTix.Core.Translations;
using DrateTix.Core.Utils;
using DrateTix.DataAccess;
using DrateTix.Core.Helpers;
using DrateTix.Core.ViewModels;

namespace DrateTix.Droid2.Fragments
{
    public class SearchOpendAdapter : RecyclerView.Adapter , ISearchOpenedViewHoldersClicks , ISearchHeaderViewHolderClicks , ISectionViewHolderClick 
    {
        /// <summary>
        /// Replaced wholesale by UpdateAdapterData, because the fragment may build a brand-new
        /// object on each load; without that call, the rows keep showing the old object.
        /// </summary>
        public SearchOpenedRecyclerObject Datas;
        private MainActivity _MainActivity;
        private SearchOpenedFragment _Fragment;

        public SearchOpendAdapter(SearchOpenedRecyclerObject data  , MainActivity activity , SearchOpenedFragment fragment)
        {
            Datas = data;
            _MainActivity = activity;
            _Fragment = fragment;
        }
        /// <summary>
        /// Cast to int for the view types; OnCreateViewHolder maps each value to a layout and
        /// holder, and returns null for any other value.
        /// </summary>
        enum eTypeView
        {
            Section,
            Search,
            EmptyState,
            Header,
        }

        public override int GetItemViewType(int position)
        {
            // The header comes first even in the empty-state case, so ItemCount's 2 for no result
            // means the header plus one empty-state row.
            if (position == 0)
            {
                return (int)eTypeView.Header;
            }

            if (Datas.NoResult)
            {
                return (int)eTypeView.EmptyState;
            }

            // The trending section's position: with 3 recent searches it is 5 (header, section,
            // 3 items); with none it is 2, right after the empty recent section.
            bool lastSearch = Datas.Search.UserLastSearches.Count == 0 ? false : true;
            var trendingSectionPosition = 0;
            if (lastSearch)
            {
                trendingSectionPosition = 2 + Datas.Search.UserLastSearches.Count;
            }
            else
            {
                trendingSectionPosition = 2;
            }

            if (position == 1 || position == trendingSectionPosition)
            {
                return (int)eTypeView.Section;
            }

            return (int)eTypeView.Search;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            //Search Header
            if (position == 0)
            {
                SearchHeaderViewHolder viewHolder = holder as SearchHeaderViewHolder;

                CustomEditText.InitCustomEditText(viewHolder.SearchEditText, _MainActivity.Assets, "", 15f, null, null);
                viewHolder.SearchEditText.Hint = Texts.Search;

                viewHolder.SearchEditText.RequestFocus();

                InputMethodManager InputMethodManager = _MainActivity.GetSystemService(Context.InputMethodService) as InputMethodManager;
                InputMethodManager.ShowSoftInput(viewHolder.SearchEditText, ShowFlags.Forced);


                viewHolder.SearchEditText.RequestFocus();

                CustomTextView.InitCustomTextView(viewHolder.CancelTxt, _MainActivity.Assets, Texts.Cancel, true, 13.3f, Colors.PinkishGreyColorCode);

                return;

            }

            //Empty State
            if (Datas.NoResult)
            {
                EmptyStateViewHolder viewHolder = holder as EmptyStateViewHolder;
                // Receives the state the fragment's load chose, such as no connection, no search
                // found or error.
                viewHolder.Init(Datas.EmptyStateType, _MainActivity.Assets);

                return;
            }

            // Every row after the header when there are results is a section row or a search
            // entry.
            PopulateSectionAndSearchViewHolder(holder , position);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View rowView = null;
            switch (viewType)
            {
                case (int)eTypeView.Search:
                    rowView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.search_opened_search, parent, false);
                    return new OpenedSearchViewHolder(rowView, this);

                case (int)eTypeView.Section:
                    rowView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.section, parent, false);
                    return new SectionViewHolder(rowView, this);


                case (int)eTypeView.EmptyState:
                    rowView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.empty_state, parent, false);
                    return new EmptyStateViewHolder(rowView);


                case (int)eTypeView.Header:
                    rowView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.search_opened_header, parent, false);
                    return new SearchHeaderViewHolder(rowView, this);

            }

            // Reached only for a view type outside the enum.
            return null;
        }

        /// <summary>
        /// Counts the header, both section rows and every entry. The recent section row is counted
        /// even with no recent searches. For example, 3 recent and 6 trending searches give 3 + 6 +
        /// 3 = 12 rows: header at 0, recent section at 1, entries 2–4, trending section at 5,
        /// trending entries 6–11.
        /// </summary>
        public override int ItemCount
        {
            get
            {
                if (Datas.NoResult)
                {
                    return 2;
                }

                return 3 + (Datas.Search.PopularSearches != null ? Datas.Search.PopularSearches.Count : 0) 
                    + (Datas.Search.UserLastSearches != null ? Datas.Search.UserLastSearches.Count : 0);
            }
        }

        /// <summary>
        /// Repeats GetItemViewType's layout arithmetic, so the two must change together. Position 1
        /// always gets the recent-searches section, even when it has no entries, and its last Init
        /// argument is true only when there are recent searches.
        /// </summary>
        public void PopulateSectionAndSearchViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            bool lastSearch = Datas.Search.UserLastSearches.Count == 0 ? false : true;
            var trendingSectionPosition = 0;
            if (lastSearch)
            {
                trendingSectionPosition = 2 + Datas.Search.UserLastSearches.Count;
            }
            else
            {
                trendingSectionPosition = 2;
            }

            if (position == 1 || position == trendingSectionPosition)
            {
                SectionViewHolder viewHolder = holder as SectionViewHolder;
                viewHolder.Init(position == 1 ? Texts.LastSearches.ToUpper() : Texts.Trends.ToUpper() , _MainActivity.Assets, position == 1 && lastSearch ? true : false);
                return;
            }

            var searchText = " ";

            // With 3 recent searches, positions 2–4 read UserLastSearches[0..2], and position 6
            // reads PopularSearches[6 - 3 - 3] = PopularSearches[0]. With none, the trending
            // section sits at 2, so position 3 reads PopularSearches[3 - 3 - 0] =
            // PopularSearches[0].
            if (lastSearch && position <= 1 + Datas.Search.UserLastSearches.Count)
            {
                searchText = Datas.Search.UserLastSearches[position - 2];
            }
            else
            {
                searchText = Datas.Search.PopularSearches[position - 3 - Datas.Search.UserLastSearches.Count];
            }

            OpenedSearchViewHolder searchViewHolder = holder as OpenedSearchViewHolder;
            CustomTextView.InitCustomTextView(searchViewHolder.Label, _MainActivity.Assets, searchText, true, 16.7f, Colors.BlackColorCode);
            // Stored in Tag so that OnSearchCellClick can read the text back from the clicked
            // label.
            searchViewHolder.Label.Tag = searchText;

        }
        /// <summary>
        /// Called by OpenedSearchViewHolder with its label, whose Tag was set during binding.
        /// </summary>
        public void OnSearchCellClick(View view)
        {
            string searchText = ((TextView)view).Tag.ToString();

            OpenSearchResultView(searchText);
        }

        /// <summary>
        /// Any editor action id submits the edit text's current text; blank text only hides the
        /// keyboard.
        /// </summary>
        public void OnSearchEditTextEditorAction(TextView v, [GeneratedEnum] ImeAction actionId, KeyEvent e)
        {
            var edt = (EditText)v;
            OpenSearchResultView(edt.Text);

        }
        /// <summary>
        /// The keyboard is hidden on every call, but navigation happens only when the text has a
        /// non-whitespace character.
        /// </summary>
        public void OpenSearchResultView(string searchText)
        {
            _Fragment.HideKeyboard();
            if (!string.IsNullOrWhiteSpace(searchText))
            {
                AndroidX.Fragment.App.Fragment searchResultFragment = new SearchResultFragment(_MainActivity, searchText);
                _MainActivity.NavigateToFragment(searchResultFragment, "SearchResultFragment");
            }
        }
        public void OnCancelBtnClick(View view)
        {
            _Fragment.HideKeyboard();
            _MainActivity.OnBackPressed();
        }

        /// <summary>
        /// Swaps in the freshly loaded object and redraws every row, since counts, section
        /// positions and the empty state can all change between loads.
        /// </summary>
        public void UpdateAdapterData(SearchOpenedRecyclerObject newObject)
        {
            if (Datas != null)
            {
                Datas = new SearchOpenedRecyclerObject();
            }

            Datas = newObject;

            NotifyDataSetChanged();
        }

        /// <summary>
        /// Asks for confirmation before clearing the search history of the user id held in
        /// Settings. On confirm, an offline device only gets a toast. Otherwise, the history is
        /// deleted on the server and the fragment reloads through the same handler as
        /// pull-to-refresh, so the list reflects the emptied history.
        /// </summary>
        public void OnSectionButtonClick(View view)
        {
            AlertDialog.Builder alert = new AlertDialog.Builder(_MainActivity);
            alert.SetTitle(Texts.ClearSearchHistory);
            alert.SetMessage(Texts.ClearSearchHistoryMessage);
            alert.SetPositiveButton(Texts.ClearAll, async (senderAlert, args) =>
            {
                try
                {

                    if (!ConnectivityTest.CheckConnection())
                    {
                        Toast.MakeText(_MainActivity, Texts.NoInternet, ToastLength.Long).Show();
                    }
                    else
                    {
                        
                        await Api.GetClient<ApiClientSearch>().DeleteTextSearchHistory(Settings.UserId.Value);
                        _Fragment._SwipeRefreshLayout_RefreshAsync(null ,null);
                    }
                }
                catch (Exception ex)
                {
                    // Failures of the connectivity check or the delete call are logged and shown
                    // as a general error toast.
                    AppCenterHelper.TrackError("SearchOpenedFragment", "OnSectionButtonClick", ex);
                    Toast.MakeText(_MainActivity, Texts.GeneralError, ToastLength.Long).Show();
                }
            });
            // Does nothing beyond the dialog closing.
            alert.SetNegativeButton(Texts.No, (senderAlert, args) =>
            {
                return;
            });

            Dialog dialog = alert.Create();
            dialog.Show();
        }
    }
}
