/*
 * Holds the opened-search list state: the fetched suggestions together with the inherited NoResult
 * and EmptyStateType, with both suggestion lists starting empty.
 */
using KBSuite.ApiMobileDTO;
using DrateTix.Droid2.Utils;
using System.Collections.Generic;

namespace DrateTix.Droid2.Fragments
{
    public class SearchOpenedRecyclerObject : RecyclerObject
    {
        public SearchSuggestions Search { get; set; }

        public SearchOpenedRecyclerObject() : base()
        {
            //Just so we wont have nulls
            Search = new SearchSuggestions() { PopularSearches = new List<string>()  , UserLastSearches = new List<string>()};
        }
    }
}
