/*
 * Helpers for post lists: GetTagsLabel picks one tag label for a list item, and GetPostList loads
 * one page of posts for a chosen filter. GetPostList switches on the filter and awaits a single
 * method on a post or subscription API client. It passes the user id, language, global topic and
 * cache values from Settings together with its own arguments, then returns whatever that call
 * produced.
 */
namespace DrateTix.Core.ViewModels
{
    //Classe Post List View Model
  
    #region Using

    using System;
    using DrateTix.Core.Helpers;
    using DrateTix.DataAccess;

    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using KBSuite.ApiMobileDTO;

    #endregion

    /// <summary>
    /// Classe PostListViewModel
    /// </summary>
    public static class PostListViewModel
    {
        /// <summary>
        /// create the tags label to show
        /// <param name="post">The post.</param>
        /// </summary>
        public static string GetTagsLabel(this PostListItem post)
        {
            // Stays an empty string when Tags is an empty list.
            var tagStr = "";
            // When Tags is null, post.Tags?.Count is null, and null != 0 is true. The null case
            // therefore reaches the next line and returns null instead of an empty string.
            if (post.Tags?.Count != 0)
            {
                // Only the first label in default string ordering is kept. For example, tags
                // "News" and "Alpha" give "Alpha".
                tagStr = post.Tags?.OrderBy(x => x.Label).Select(x => x.Label).FirstOrDefault();
            }

            return tagStr;
        }

        public static async Task<PostList> GetPostList(int? id, ePostListFilter filter, SearchCriterium searchCriterium, int page, bool connectionInternetIsActive, bool isAndroid, string hashtag = null)
        {
            // Stays null for any filter value that has no case below, so callers get null rather
            // than an exception.
            PostList postsList = null;

            switch (filter)
            {
                case ePostListFilter.HomeMain:
                    // Settings.UserId.Value throws when no user id is set, and every case reads
                    // it. The two home lists also pass the cache size and the cache flag.
                    postsList = await Api.GetClient<ApiClientPost>().GetHomeMainPosts(Settings.UserId.Value, Settings.LanguageId, connectionInternetIsActive, Settings.NbPostSavedInCache, Settings.CacheIsActive, isAndroid, Settings.GlobalTopicId, page);
                    break;

                case ePostListFilter.HomeSlider:
                    postsList = await Api.GetClient<ApiClientPost>().GetHomeSliderPosts(Settings.UserId.Value, Settings.LanguageId, connectionInternetIsActive, Settings.NbPostSavedInCache, Settings.CacheIsActive, isAndroid, Settings.GlobalTopicId, page);
                    break;

                case ePostListFilter.Tag:
                    // id.Value throws when id is null. Tag, Category and MenuItem need an id,
                    // while Notification forwards id as a nullable value.
                    postsList = await Api.GetClient<ApiClientPost>().GetTagPosts(id.Value, Settings.UserId.Value, Settings.LanguageId, connectionInternetIsActive, isAndroid, Settings.GlobalTopicId, page);
                    break;

                case ePostListFilter.Category:
                    postsList = await Api.GetClient<ApiClientPost>().GetTagCategoryPosts(id.Value, Settings.UserId.Value, Settings.LanguageId, connectionInternetIsActive, isAndroid, Settings.GlobalTopicId, page);
                    break;

                case ePostListFilter.Notification:
                    postsList = await Api.GetClient<ApiClientSubscription>().GetSubscriptionsPosts(Settings.UserId.Value, Settings.LanguageId, connectionInternetIsActive, Settings.NbPostSavedInCache, Settings.CacheIsActive, isAndroid, Settings.GlobalTopicId, id, page);
                    break;

                case ePostListFilter.Search:
                    // searchCriterium must be non-null for this filter; its text, start and end
                    // dates and sort flag are forwarded.
                    postsList = await Api.GetClient<ApiClientPost>().SearchPosts(searchCriterium.SearchText, Settings.UserId.Value, Settings.LanguageId, connectionInternetIsActive, isAndroid, Settings.GlobalTopicId, searchCriterium.StartDate, searchCriterium.EndDate, searchCriterium.SortByDate, page);
                    break;

                case ePostListFilter.Hashtag:
                    // The only list that does not pass Settings.GlobalTopicId; it uses the hashtag
                    // argument instead of id.
                    postsList = await Api.GetClient<ApiClientPost>().GethashtagPosts(hashtag, Settings.UserId.Value, Settings.LanguageId, connectionInternetIsActive, isAndroid, page);
                    break;

                case ePostListFilter.MenuItem:
                    // The argument order differs here: the connectivity flag comes before the user
                    // id.
                    postsList = await Api.GetClient<ApiClientPost>().GetMenuElementPosts(id.Value, connectionInternetIsActive, Settings.UserId.Value, Settings.LanguageId, isAndroid, Settings.GlobalTopicId, page);
                    break;
            }

            return postsList;
        }
    }
}
