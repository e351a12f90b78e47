/*
 * Data objects for search and tags: the criteria of a search, the suggested searches, the tag
 * autocomplete request and its results, and the tag categories and tag levels browsed in the app.
 */
using System;
using System.Collections.Generic;

namespace KBSuite.ApiMobileDTO
{
    public class SearchCriterium
    {
        public string SearchText { get; set; }
        /// <summary>
        /// Both bounds are nullable, so a search may be open at either end.
        /// </summary>
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public bool SortByDate { get; set; }
    }

    public class SearchSuggestions
    {
        public List<string> PopularSearches { get; set; }
        public List<string> UserLastSearches { get; set; }
    }

    public class TagAutoComplete
    {
        public int TagId { get; set; }
        public string Label { get; set; }
        public string TagCategoryLabel { get; set; }
    }

    /// <summary>
    /// The request side of tag autocomplete. The results come back as TagAutoComplete, each with
    /// its category label.
    /// </summary>
    public class TagAutoCompleteSearch
    {
        public string Name { get; set; }
        public int LanguageId { get; set; }
        /// <summary>
        /// Ids of tags to leave out of the results, such as the ones already picked.
        /// </summary>
        public List<int> TagsIdsToNotSearch { get; set; }
        /// <summary>
        /// Nullable, so the request can leave the number of results to the platform.
        /// </summary>
        public int? Count { get; set; }
        public int? GlobalTopicId { get; set; }
    }

    public class TagCategory
    {
        public int Id { get; set; }
        public string Label { get; set; }
    }

    public class TagsLevel
    {
        public List<Tag> Tags { get; set; }
    }

    public class Tag
    {
        public int Id { get; set; }
        public string Label { get; set; }
        public string Image { get; set; }
    }
}
