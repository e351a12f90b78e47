/*
 * Builds paged tag suggestions. SearchTagsDeckAdapter creates one page per tag category through
 * newInstance, which puts the category id into the fragment's arguments. Each page reads that id,
 * loads tags from the API once its activity is created, and only then fills a two-column grid with
 * SearchSuggestedTagsRecyclerAdapter. The view used to size grid cells is held in a static field
 * that newInstance overwrites, so it is shared by all pages. Search_SuggestedTagDeck indexes the
 * categories and returns an empty placeholder category for any index it cannot read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using DrateTix.Core.Helpers;
using DrateTix.Core.Translations;
using DrateTix.Core.Utils;
using DrateTix.Core.ViewModels;
using DrateTix.DataAccess;
using DrateTix.Droid2.Components;
using DrateTix.Droid2.Utils;
using KBSuite.ApiMobileDTO;
using Xamarin.Essentials;

namespace DrateTix.Droid2.Fragments
{
    public class Search_SuggestionTagFragment : BaseFragment
    {
        /// <summary>
        /// Key under which newInstance stores the category id and OnCreateView reads it back.
        /// </summary>
        static string SEARCH_SUGGESTION_TAGID = "tag_id";
        /// <summary>
        /// Static, so every page shares the view set by the most recent newInstance call; the
        /// adapter looks up the grid recycler in it to size cells.
        /// </summary>
        static View _SearchFragment;
        /// <summary>
        /// Guards LoadNextTagsAsync so that a call made while a load is in progress skips fetching.
        /// </summary>
        private bool _IsRefreshing;
        private int TagId;
        View _SearchViewpagerFragment;
        private RecyclerView _Search_SuggestedTagsRecycler;
        private SearchSuggestedTagsRecyclerAdapter _SearchRecyclerAdapter;
        List<Tag> Datas = new List<Tag>();

        /// <summary>
        /// The system recreates a page through this constructor; the activity then comes from the
        /// host in OnCreateView.
        /// </summary>
        public Search_SuggestionTagFragment() { }

        public Search_SuggestionTagFragment(MainActivity mainActivity)
        {
            _MainActivity = mainActivity;
        }

        public static Search_SuggestionTagFragment newInstance(int id, string text, View searchFragment, MainActivity mainActivity )
        {
            Search_SuggestionTagFragment fragment = new Search_SuggestionTagFragment(mainActivity);
            _SearchFragment = searchFragment;
            Bundle args = new Bundle();
            args.PutInt(SEARCH_SUGGESTION_TAGID, id);
            fragment.Arguments = args;
            return fragment;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Defaults to 0 when no id was put into the arguments.
            TagId = Arguments.GetInt(SEARCH_SUGGESTION_TAGID, 0);
            _SearchViewpagerFragment = inflater.Inflate(Resource.Layout.search_suggestionTagFragment, container, false);

            // Falls back to the hosting activity when this page was built without one.
            SetViewParent(_SearchViewpagerFragment, _MainActivity ?? (MainActivity)Activity);

            return _SearchViewpagerFragment;
        }

        public override async void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

         
            // Loading first lets the adapter copy the loaded tags when it is created.
            await LoadNextTagsAsync();

            _Search_SuggestedTagsRecycler = _SearchViewpagerFragment.FindViewById<RecyclerView>(Resource.Id.Search_SuggestedTagsRecycler);
            _SearchRecyclerAdapter = new SearchSuggestedTagsRecyclerAdapter(TagId, _SearchFragment, _MainActivity, Datas);
            _Search_SuggestedTagsRecycler.SetAdapter(_SearchRecyclerAdapter);
            // Two columns, matching the adapter's cell height of half the grid width.
            _Search_SuggestedTagsRecycler.SetLayoutManager(new GridLayoutManager(Activity, 2));
        }

        /// <summary>
        /// Returns false only when an empty state is shown for an empty result; an exception, a
        /// skipped load or a successful load return true.
        /// </summary>
        private async Task<bool> LoadNextTagsAsync()
        {
            bool isLoading = false;
            try
            {
                ShowFragmentOverlay();
                HideEmptyState();

                if (!_IsRefreshing)
                {
                    _IsRefreshing = isLoading = true;

                    var client = Api.GetClient<ApiClientTag>();

                    // Starter users always request level 0 instead of this page's category id.
                    var result = await client.GetTagsLevel(Settings.IsStarter ? 0 : TagId, null, Settings.UserId.Value, Settings.LanguageId, Settings.GlobalTopicId, 10);

                    // Sorted by label and appended to Datas, which this page keeps across calls.
                    var list = result.Tags?.OrderBy(x => x.Label).ToList();

                    if (result.Tags != null && result.Tags.Count > 0)
                    {
                        foreach (var item in list)
                        {
                            Datas.Add(item);
                        }
                    }
                    else
                    {
                        // An empty result is reported as no connection when offline and as no tags
                        // found otherwise.
                        if (!ConnectivityTest.CheckConnection())
                        {
                            ShowEmptyState(eTypeEmptyState.NoInternetConnection);
                            return false;
                        }
                        else
                        {
                            ShowEmptyState(eTypeEmptyState.NoTagFound);
                            return false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The error state is shown, but the method still ends by returning true.
                ShowEmptyState(eTypeEmptyState.Error);
                AppCenterHelper.TrackError("SearchFragment", "LoadNextTagsAsync", ex);
            }
            finally
            {
                // Cleared here by the call that set it, so that an early return or an exception
                // never leaves loading blocked.
                if (isLoading)
                {
                    _IsRefreshing = false;
                    HideFragmentOverlay();
                }
            }

            return true;
        }
    }

    class SearchTagsDeckAdapter : AndroidX.Fragment.App.FragmentStatePagerAdapter
    {
        public Search_SuggestedTagDeck Datas;
        private MainActivity _MainActivity;
        private View _SearchFragment;

        public SearchTagsDeckAdapter(AndroidX.Fragment.App.FragmentManager fm, 
                                     Search_SuggestedTagDeck tags, View fragment, MainActivity mainActivity) : base(fm)
        {
            Datas = tags;
            _SearchFragment = fragment;
            _MainActivity = mainActivity;
        }

        /// <summary>
        /// Starter users always get a single page, whatever the number of categories.
        /// </summary>
        public override int Count
        {
            get
            {
                if (Settings.IsStarter)
                {
                    return 1;
                }

                return Datas.NumCards;
            }
        }

        public override AndroidX.Fragment.App.Fragment GetItem(int position)
        {
            // The deck's indexer returns a placeholder with id 0 and an empty label for an index
            // it cannot read.
            return Search_SuggestionTagFragment.newInstance(Datas[position].Id, Datas[position].Label, _SearchFragment , _MainActivity);
        }

        public override Java.Lang.ICharSequence GetPageTitleFormatted(int position)
        {
            return new Java.Lang.String(Datas[position].Label);
        }

        /// <summary>
        /// Replaces the whole deck and makes the pager recount its pages.
        /// </summary>
        public void UpdateAdadpterDataSet(List<TagCategory> lst)
        {
            Datas = new Search_SuggestedTagDeck(lst);

            NotifyDataSetChanged();
        }
    }


    public class Search_SuggestedTagDeck
    {
        public List<TagCategory> List;

        public Search_SuggestedTagDeck(List<TagCategory> data)
        {
            List = data;
        }
        /// <summary>
        /// Any exception, such as index 5 on a three-item list or a null List, yields a new
        /// placeholder category instead of propagating.
        /// </summary>
        public TagCategory this[int i]
        {
            get
            {
                try
                {
                    return List[i];
                }
                catch (Exception)
                {
                    return new TagCategory() { Id = 0, Label = string.Empty };
                }
            }
        }
        public int NumCards
        {
            get
            {
                return List.Count;
            }
        }
    }
}
