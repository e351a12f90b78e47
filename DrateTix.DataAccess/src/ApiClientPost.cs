/*
 * Fetches single posts and post lists from the mobile API, and mirrors the home main and slider
 * lists into the shared SQLite cache for offline reading. Each method puts its arguments into a
 * dictionary that the base class turns into a query string, sends a GET (or a POST for
 * suggestions), and parses the JSON reply. The cached methods first call GetDBSqliteAccess, which
 * may create or wipe the static cache depending on cacheIsActive. Online, they queue the returned
 * post ids and start background insertion. Offline, they read back a list filtered by flags.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using KBSuite.ApiMobileDTO;
using System.Globalization;

namespace DrateTix.DataAccess
{
    public class ApiClientPost : ApiClientBase
    {
        /// <summary>
        /// The cache is resolved before the online check, so cacheIsActive false clears an existing
        /// cache even when the post is fetched online.
        /// </summary>
        public async Task<Post> GetPost(int postId, int userId, int languageId, bool connectionInternetIsActive, bool cacheIsActive)
        {
            // Null comes back when caching is off or Init got no cache path, which sends an
            // offline call to the null branch below.
            var dbSqliteAccess = await GetDBSqliteAccess(cacheIsActive);

            if (connectionInternetIsActive)
            {
                var parameters = new Dictionary<string, object>
                {
                    { "postId", postId },
                    { "userId", userId },
                    { "languageId", languageId }
                };
                // All three values are ints, so none is dropped, and the query reads e.g.
                // postId=12&userId=3&languageId=1.
                return await Get<Post>("mobile", "GetPost", parameters);
            }
            else
            {
                // The offline lookup uses only the post id; the user and language arguments play
                // no part in it.
                if(dbSqliteAccess != null)
                    return await dbSqliteAccess.GetPostAsync(postId);
                return null;
            }
        }

        public async Task<PostGrab> GrabPost(string url)
        {
            var parameters = new Dictionary<string, object>
            {
                { "url", url }
            };
            // The url is a string, so the base class URL-encodes it. Characters such as ':', '/',
            // '?' and '&' are escaped and cannot split the outer query.
            return await Get<PostGrab>("mobile", "GrabPost", parameters);
        }

        /// <summary>
        /// Retourne le TimeStamp du dernier changement du status du contenu
        /// </summary>
        /// <param name="postId"></param>
        /// <param name="userId"></param>
        /// <returns>TimeStamp du dernier changement du status</returns>
        private async Task<DateTime?> GetPostStatusInfos(int postId, int userId)
        {
            var parameters = new Dictionary<string, object>
            {
                { "postId", postId },
                { "userId", userId }
            };
            // The body is parsed as a nullable DateTime, so a JSON null yields null instead of a
            // parse error.
            return await Get<DateTime?>("mobile", "GetPostStatusInfos", parameters);
        }
        
        /// <summary>
        /// Optional ids are added only when set, so the server sees them as absent rather than
        /// empty. The response is parsed as a Post but discarded.
        /// </summary>
        public async Task SavePostReadStatistic(int postId, int userId, int languageId, bool isAndroid, int? newsletterSendingId = null, int? postNotificationId = null, int? globalTopicId = null)
        {
            var parameters = new Dictionary<string, object>
            {
                { "postId", postId },
                { "userId", userId },
                { "languageId", languageId },
                { "isAndroid", isAndroid }
            };

            // The boxed nullable is printed with ToString by the query builder, so it gives the
            // same text as globalTopicId.Value below.
            if (newsletterSendingId != null)
                parameters.Add("newsletterSendingId", newsletterSendingId);

            if (postNotificationId != null)
                parameters.Add("postNotificationId", postNotificationId);

            if (globalTopicId != null)
                parameters.Add("globalTopicId", globalTopicId.Value);

            // Awaited, so a failed request or an unparsable body surfaces as an exception to the
            // caller.
            await Get<Post>("mobile", "SavePostReadStatistic", parameters);
        }

        /// <summary>
        /// Posts are queued with the third flag, which the offline read filters on. Processing is
        /// started without awaiting and runs in the background.
        /// </summary>
        public async Task<PostList> GetHomeMainPosts(int userId, int languageId, bool connectionInternetIsActive, int nbPostSavedInCache, bool cacheIsActive, bool isAndroid, int? globalTopicId, int page = 1)
        {
            var dbSqliteAccess = await GetDBSqliteAccess(cacheIsActive);

            if (connectionInternetIsActive)
            {
                // resultsByPage comes from Init. Bools print through ToString, so page 2 with 20
                // items on Android gives page=2&resultsByPage=20&isAndroid=True.
                var parameters = new Dictionary<string, object>
                {
                    { "userId", userId },
                    { "languageId", languageId },
                    { "page", page},
                    { "resultsByPage", _ItemsCountPerPage },
                    { "isAndroid", isAndroid },
                    { "globalTopicId", globalTopicId }
                };
                
                var result = await Get<PostList>("mobile", "GetHomeMainPosts", parameters);

                if(dbSqliteAccess != null && result != null)
                {
                    // A null Items list would throw here, after the request has already succeeded.
                    foreach (var postInfo in result.Items)
                    {
                        // Ids are queued on the shared cache object, and ClearDBSqliteAsync
                        // empties that queue when the cache is dropped.
                        dbSqliteAccess.InsertPostInfosForNextInsert(postInfo.Id, false, false, true);
                    }
                    // The returned task is not awaited, so the list goes back to the caller while
                    // caching may still be running.
                    dbSqliteAccess.ProcessInsertPostsAsync(this, userId, languageId, nbPostSavedInCache);
                }

                return result;
                
            }
            else
            {
                // Offline reads return cached home posts regardless of the page requested.
                if (dbSqliteAccess != null)
                    return await dbSqliteAccess.GetPostListAsync(false, false, true, false);
                // Offline callers get null both when caching is off and when no cache path was
                // configured.
                return null;
            }
        }

        /// <summary>
        /// Queued with the same flags as the home main posts. The offline read adds the fourth flag
        /// to pick out slider posts.
        /// </summary>
        public async Task<PostList> GetHomeSliderPosts(int userId, int languageId, bool connectionInternetIsActive, int nbPostSavedInCache, bool cacheIsActive, bool isAndroid, int? globalTopicId, int page = 1)
        {
            var dbSqliteAccess = await GetDBSqliteAccess(cacheIsActive);

            if (connectionInternetIsActive)
            {
                var parameters = new Dictionary<string, object>
                {
                    { "userId", userId },
                    { "languageId", languageId },
                    { "page", page},
                    { "resultsByPage", _ItemsCountPerPage },
                    { "isAndroid", isAndroid },
                    { "globalTopicId", globalTopicId }
                };
                
                // Same parameter set as the home main list; only the endpoint differs.
                var result = await Get<PostList>("mobile", "GetHomeSliderPosts", parameters);

                if (dbSqliteAccess != null && result != null)
                {
                    foreach (var postInfo in result.Items)
                    {
                        // Queued with exactly the home main flags, so nothing at insert time tells
                        // slider and main posts apart.
                        dbSqliteAccess.InsertPostInfosForNextInsert(postInfo.Id, false, false, true);
                    }
                    dbSqliteAccess.ProcessInsertPostsAsync(this, userId, languageId, nbPostSavedInCache);
                }

                return result;
            }
            else
            {
                if (dbSqliteAccess != null)
                    return await dbSqliteAccess.GetPostListAsync(false, false, true, true);
                // Null here, as in the other lists, means no cache is available and not that the
                // list is empty.
                return null;
            }
        }

        /// <summary>
        /// Forces the cache on, creating it if a path is configured, before clearing only the
        /// home-page rows.
        /// </summary>
        public async Task ClearHomePagePostsFromCache()
        {
            // Passing true can never trigger the wipe that false does. Without a cache path
            // nothing happens and the method simply returns.
            var dbSqliteAccess = await GetDBSqliteAccess(true);
            if (dbSqliteAccess != null)
                await dbSqliteAccess.ClearHomePagePosts();
        }

        /// <summary>
        /// Tag-category, tag, search, hashtag and menu lists are never cached; offline they return
        /// null.
        /// </summary>
        public async Task<PostList> GetTagCategoryPosts(int tagCategoryId, int userId, int languageId, bool connectionInternetIsActive, bool isAndroid, int? globalTopicId, int page = 1)
        {
            // GetDBSqliteAccess is not called in these methods, so they leave the cache state
            // untouched whatever it is.
            if (connectionInternetIsActive)
            {
                var parameters = new Dictionary<string, object>
                {
                    { "tagCategoryId", tagCategoryId },
                    { "userId", userId },
                    { "languageId", languageId },
                    { "page", page},
                    { "resultsByPage", _ItemsCountPerPage },
                    { "isAndroid", isAndroid },
                    { "globalTopicId", globalTopicId }
                };

                // A null globalTopicId is left out of the URL, while the int ids are always
                // present.
                return await Get<PostList>("mobile", "GetTagCategoryPosts", parameters);
            }
            else
            {
                return null;
            }
        }

        public async Task<PostList> GetTagPosts(int tagId, int userId, int languageId, bool connectionInternetIsActive, bool isAndroid, int? globalTopicId, int page = 1)
        {
            if (connectionInternetIsActive)
            {
                // Apart from tagId, the parameters match the tag-category request, so both
                // endpoints share paging through _ItemsCountPerPage.
                var parameters = new Dictionary<string, object>
                {
                    { "tagId", tagId },
                    { "userId", userId },
                    { "languageId", languageId },
                    { "page", page},
                    { "resultsByPage", _ItemsCountPerPage },
                    { "isAndroid", isAndroid },
                    { "globalTopicId", globalTopicId }
                };
                
                return await Get<PostList>("mobile", "GetTagPosts", parameters);
            }
            else
            {
                return null;
            }
        }

        public async Task<PostList> SearchPosts(string search, int userId, int languageId, bool connectionInternetIsActive, bool isAndroid, int? globalTopicId, DateTime? startDate = null, DateTime? endDate = null, bool sortByDate = false, int page = 1)
        {
            if (connectionInternetIsActive)
            {
                // The start date is cut to midnight by a round trip through "dd/MM/yyyy", e.g.
                // 2020-03-05 14:07 becomes "2020-03-05 00:00:00". It is passed as a string, so it
                // is URL-encoded.
                string startDateStr = null;
                if(startDate.HasValue)
                {
                    DateTime startDay = startDate.Value;
                    // ParseExact with the invariant culture keeps only the day, month and year, so
                    // the parsed value always has a 00:00:00 time.
                    startDay = DateTime.ParseExact(startDay.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture), "dd/MM/yyyy", CultureInfo.InvariantCulture);
                    startDateStr = startDay.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                }
                
                // endDate stays a DateTime, so the base class formats it with its time of day
                // kept, e.g. 2020-03-10 18:30:00. Unlike startDateStr and search, it is not
                // URL-encoded. sortByDate prints as True or False.
                var parameters = new Dictionary<string, object>
                {
                    { "search", search },
                    { "userId", userId },
                    { "languageId", languageId },
                    { "startDate", startDateStr },
                    { "endDate", endDate },
                    { "sortByDate", sortByDate },
                    { "page", page},
                    { "resultsByPage", _ItemsCountPerPage },
                    { "isAndroid", isAndroid },
                    { "globalTopicId", globalTopicId }
                };
                // A null search string is dropped from the query like any other null value.
                return await Get<PostList>("mobile", "SearchPosts", parameters);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// A null result means the JSON carried no id.
        /// </summary>
        public async Task<int?> SuggestPost(PostSuggest post)
        {
            // This is a POST, so the model travels as a JSON body and no query string is built.
            // The reply body is parsed as a nullable int.
            return await Post<PostSuggest, int?>("mobile", "SuggestPost", post);
        }

        /// <summary>
        /// Unlike the other lists, no globalTopicId is sent.
        /// </summary>
        public async Task<PostList> GethashtagPosts(string hashtag, int userId, int languageId, bool connectionInternetIsActive, bool isAndroid, int page = 1)
        {
            if (connectionInternetIsActive)
            {
                // Six parameters are sent, and globalTopicId is not one of them, so results are
                // not narrowed by topic.
                var parameters = new Dictionary<string, object>
                {
                    { "hashtag", hashtag },
                    { "userId", userId },
                    { "languageId", languageId },
                    { "page", page},
                    { "resultsByPage", _ItemsCountPerPage },
                    { "isAndroid", isAndroid }
                };
                return await Get<PostList>("mobile", "GetHashtagPosts", parameters);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// connectionInternetIsActive is the second parameter here, before userId, unlike the other
        /// list methods, so positional callers must follow this order.
        /// </summary>
        public async Task<PostList> GetMenuElementPosts(int menuElementId, bool connectionInternetIsActive, int userId, int languageId, bool isAndroid, int? globalTopicId, int page = 1)
        {
            if (connectionInternetIsActive)
            {
                // menuElementId leads the query, followed by the usual user, language, paging,
                // platform and topic values.
                var parameters = new Dictionary<string, object>
                {
                    { "menuElementId", menuElementId },
                    { "userId", userId },
                    { "languageId", languageId },
                    { "page", page},
                    { "resultsByPage", _ItemsCountPerPage },
                    { "isAndroid", isAndroid },
                    { "globalTopicId", globalTopicId }
                };

                return await Get<PostList>("mobile", "GetMenuElementPosts", parameters);
            }
            else
            {
                // Offline, no cached copy of menu lists is consulted, so the caller always gets
                // null.
                return null;
            }
        }
    }
}
