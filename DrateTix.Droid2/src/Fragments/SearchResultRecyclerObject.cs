/*
 * Holds the data for a search result list: the post list and a subscription summary. A new
 * instance starts with both empty, NoResult set, and the "no posts for this search" empty state,
 * so it shows that state until a load fills it.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using DrateTix.Droid2.Utils;
using DrateTix.Core.ViewModels;
using DrateTix.Core.Translations;
using DrateTix.Core.Helpers;
using KBSuite.ApiMobileDTO;

namespace DrateTix.Droid2.Fragments
{
    /// <summary>
    /// Object used to populate the SearchResultRecycler
    /// </summary>
    public class SearchResultRecyclerObject : RecyclerObject
    {
        public List<PostListItem> PostList { get; set; }
        public SubscriptionResume Subscription { get; set; }

        public SearchResultRecyclerObject() : base()
        {
            PostList = new List<PostListItem>();
            Subscription = new SubscriptionResume();
            NoResult = true;
            EmptyStateType = eTypeEmptyState.NoPostListFoundForThisSearch;
        }
    }
}
