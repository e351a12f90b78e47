/*
 * Bookmark operations against the mobile API; the read methods fall back to the shared SQLite
 * cache when offline. When online, a page of bookmarked posts comes from the server and its post
 * ids are queued for the cache to store. When offline, cached data is read instead, and null comes
 * back if there is no cache. Creating and deleting bookmarks always goes to the server.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using KBSuite.ApiMobileDTO;

namespace DrateTix.DataAccess
{
    public class ApiClientBookmark : ApiClientBase
    {
        public async Task<Post> GetPost(int postId, int userId, int languageId, bool connectionInternetIsActive, bool cacheIsActive)
        {
            if(connectionInternetIsActive)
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
                // GetDBSqliteAccess returns null when caching is off and also wipes any existing
                // cache, so the result here is null.
                var dbSqliteAccess = await GetDBSqliteAccess(cacheIsActive);
                if(dbSqliteAccess != null)
                    return await dbSqliteAccess.GetPostAsync(postId);
                return null;
            }
        }

        public async Task<int> CreateBookmark(int postId, int userId)
        {
            var parameters = new Dictionary<string, object>
            {
                { "userId", userId },
                { "postId", postId }
            };

            return await Get<int>("mobile", "CreateBookmark", parameters);
        }

        public async Task DeleteBookmark(int postId, int userId)
        {
            var parameters = new Dictionary<string, object>
            {
                { "userId", userId },
                { "postId", postId }
            };

            await Get("mobile", "DeleteBookmark", parameters);
        }

        public async Task<PostList> GetBookmarksPosts(int userId, int languageId, bool connectionInternetIsActive, int nbPostSavedInCache, bool cacheIsActive, int? globalTopicId, int page = 1)
        {
            // This runs before the online check, so cacheIsActive false empties the cache even
            // when the request goes to the server.
            var dbSqliteAccess = await GetDBSqliteAccess(cacheIsActive);

            if(connectionInternetIsActive)
            {
                // resultsByPage comes from the page size given to Init; a null globalTopicId is
                // left out of the query.
                var parameters = new Dictionary<string, object>
                {
                    { "userId", userId },
                    { "languageId", languageId },
                    { "page", page},
                    { "resultsByPage", _ItemsCountPerPage },
                    { "globalTopicId", globalTopicId}
                };

                var result = await Get<PostList>("mobile", "GetBookmarksPosts", parameters);

                if(dbSqliteAccess != null && result != null)
                {
                    foreach (var postInfo in result.Items)
                    {
                        // Each returned post id is queued first; the following call then receives
                        // this client, the user, the language and nbPostSavedInCache.
                        dbSqliteAccess.InsertPostInfosForNextInsert(postInfo.Id, false, true, false);
                    }
                    // Not awaited here, so the page is returned without waiting for this call to
                    // finish.
                    dbSqliteAccess.ProcessInsertPostsAsync(this, userId, languageId, nbPostSavedInCache);
                }

                return result;
            }
            else
            {
                // Offline, page and globalTopicId play no part; the cached list is returned as
                // read.
                if(dbSqliteAccess != null)
                    return await dbSqliteAccess.GetPostListAsync(true, false, false, false);
                return null;
            }
        }

        public async Task<List<PostInfo>> GetAllBookmarksPostsInfos(int userId, int? globalTopicId)
        {
            // Unpaged: the whole bookmark info list for the user, narrowed by globalTopicId only
            // when it is not null.
            var parameters = new Dictionary<string, object>
            {
                { "userId", userId },
                { "globalTopicId", globalTopicId}
            };

            return await Get<List<PostInfo>>("mobile", "GetAllBookmarksPostsInfos", parameters);
        }
    }
}
