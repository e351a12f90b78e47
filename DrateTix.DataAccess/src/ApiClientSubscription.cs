/*
 * Sends subscription requests to the server's "mobile" endpoints. Each method packs its arguments
 * into a name-to-value dictionary and passes it to Get or Get<T> with the endpoint name. The
 * create calls pass the server's int back unchanged. GetSubscriptionsPosts and GetPost use a
 * connectivity flag from the caller: online they query the server, offline they read the local
 * SQLite cache from GetDBSqliteAccess, and they return null when no cache object is available.
 * Post lists fetched online are also written into that cache.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DrateTix.DataAccess.Cache;
using KBSuite.ApiMobileDTO;

namespace DrateTix.DataAccess
{
    public class ApiClientSubscription : ApiClientBase
    {
        /// <summary>
        /// Pages through the user's subscriptions using the class-wide _ItemsCountPerPage as the
        /// page size, starting at page 1; the globalTopicId key is sent even when its value is
        /// null.
        /// </summary>
        public async Task<List<SubscriptionResume>> GetSubscriptions(int userId, int languageId, int? globalTopicId, int page = 1)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>
            {
                { "userId", userId },
                { "languageId", languageId },
                { "page", page },
                { "resultsByPage", _ItemsCountPerPage },
                { "globalTopicId", globalTopicId }
            };

            return await Get<List<SubscriptionResume>>("mobile", "GetSubscriptions", parameters);
        }

        /// <summary>
        /// Both tag-based create methods send globalTopicId even when it is null and return
        /// whatever int the endpoint answers.
        /// </summary>
        public async Task<int> CreateTagSubscription(int userId, int tagId, int languageId, int? globalTopicId)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object> { 
            { "userId", userId },
            { "tagId", tagId },
            {"languageId", languageId},
            {"globalTopicId", globalTopicId  }};

            return await Get<int>("mobile", "CreateTagSubscription", parameters);
        }

        public async Task<int> CreateTagCategorySubscription(int userId, int tagCategoryId, int languageId, int? globalTopicId)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object> {
            { "userId", userId },
            { "tagCategoryId", tagCategoryId },
            {"languageId", languageId},
             {"globalTopicId", globalTopicId  }};

            return await Get<int>("mobile", "CreateTagCategorySubscription", parameters);
        }

        /// <summary>
        /// Custom subscriptions are defined by a search string and a label instead of a tag, and
        /// they send no globalTopicId.
        /// </summary>
        public async Task<int> CreateCustomSubscription(int userId, string search, string label, int languageId)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object> { { "userId", userId }, { "search", search }, { "label", label }, { "languageId", languageId } };

            return await Get<int>("mobile", "CreateCustomSubscription", parameters);
        }

        public async Task ActivateSubscription(int subscriptionId)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>
            {
                { "subscriptionId", subscriptionId }
            };

            await Get("mobile", "ActivateSubscription", parameters);
        }

        public async Task DesactivateSubscription(int subscriptionId)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>
            {
                { "subscriptionId", subscriptionId }
            };

            await Get("mobile", "DesactivateSubscription", parameters);
        }

        public async Task DeleteSubscription(int subscriptionId)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>
            {
                { "subscriptionId", subscriptionId }
            };

            await Get("mobile", "DeleteSubscription", parameters);
        }

        public async Task<PostList> GetSubscriptionsPosts(int userId, int languageId, bool connectionInternetIsActive, int nbPostSavedInCache, bool cacheIsActive, bool isAndroid, int? globalTopicId, int? subscriptionId = null, int page = 1, int? itemsCountPerPage = null)
        {
            // Resolved before branching because both paths use it; each path checks it for null,
            // since GetDBSqliteAccess, which receives cacheIsActive, may return none.
            var dbSqliteAccess = await GetDBSqliteAccess(cacheIsActive);

            if (connectionInternetIsActive)
            {
                // The page size falls back to _ItemsCountPerPage only when itemsCountPerPage is
                // null; passing 20 sends 20 whatever the class default is.
                var parameters = new Dictionary<string, object>
                {
                    { "userId", userId },
                    { "languageId", languageId },
                    { "subscriptionId", subscriptionId },
                    { "page", page },
                    { "resultsByPage", itemsCountPerPage ?? _ItemsCountPerPage },
                    { "isAndroid", isAndroid },
                    { "globalTopicId",globalTopicId}
                };
                var postList = await Get<PostList>("mobile", "GetSubscriptionsPosts", parameters);

                // Caching happens only when both a cache object and a server answer exist; a null
                // postList is returned as it is.
                if (dbSqliteAccess != null && postList != null)
                {
                    // Every post id on the page is registered before ProcessInsertPostsAsync runs
                    // once for the batch, receiving this client, the user, the language and
                    // nbPostSavedInCache.
                    foreach (var post in postList.Items)
                    {
                        dbSqliteAccess.InsertPostInfosForNextInsert(post.Id, true, false, false);
                    }

                    await dbSqliteAccess.ProcessInsertPostsAsync(this, userId, languageId, nbPostSavedInCache);
                }

                return postList;
            }
            else
            {
                // Offline, the cache is queried with the same fixed flags whatever subscription,
                // page, page size or globalTopicId was asked for.
                if (dbSqliteAccess != null)
                {
                    return await dbSqliteAccess.GetPostListAsync(false, true, false, false);
                }
                else
                {
                    return null;
                }
            }
        }

        public async Task<Post> GetPost(int postId, int userId, int languageId, bool connectionInternetIsActive, bool cacheIsActive)
        {
            // Unlike GetSubscriptionsPosts, the cache object is looked up only offline, and a post
            // fetched online is not written to the cache.
            if (connectionInternetIsActive)
            {
                var parameters = new Dictionary<string, object>
                {
                    { "postId", postId },
                    { "userId", userId },
                    { "languageId", languageId }
                };

                return await Get<Post>("mobile", "GetPost", parameters);
            }
            else
            {
                var dbSqliteAccess = await GetDBSqliteAccess(cacheIsActive);
                if (dbSqliteAccess != null)
                {
                    // Returns the cached copy by postId; userId and languageId are not used
                    // offline.
                    return await dbSqliteAccess.GetPostAsync(postId);
                }
                else
                {
                    return null;
                }
            }
        }
    }
}
