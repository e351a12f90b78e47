/*
 * Keeps a local SQLite cache of posts fetched from the API, split into three views (bookmarked,
 * notification and home) that are flags on each Post row, with tags, links and subscriptions in
 * child tables keyed by that row's Id. The constructor switches the database to WAL, rebuilds the
 * tables when the stored user_version differs from the expected one, and starts a vacuum. Callers
 * queue post ids with InsertPostInfosForNextInsert, then run ProcessInsertPostsAsync, which
 * downloads each queued post, inserts or replaces its cached rows and trims the view back to a
 * given size. Read methods turn cached rows back into Post and PostList objects, and the clear
 * methods empty the cache or drop the home view.
 */
using DrateTix.DataAccess.Cache.Models;
using KBSuite.ApiMobileDTO;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DrateTix.DataAccess.Cache
{
    /// <summary>
    /// Wraps one async connection; the queue list is shared between the queueing and processing
    /// methods and guarded by _LstPostInfosAddItemLock.
    /// </summary>
    public class DBSqliteAccess
    {
        #region Fields

        /// <summary>
        /// The single connection every method uses; the second constructor argument of sqlite-net's
        /// SQLiteAsyncConnection makes DateTime values be stored as ticks.
        /// </summary>
        private readonly SQLiteAsyncConnection _Database;

        private const long _UserDbVersion = 6;

        /// <summary>
        /// Set by Vacuum while the VACUUM statement runs; the constructor checks it before starting
        /// one.
        /// </summary>
        private bool _VacuumInProcess = false;
        /// <summary>
        /// True while ProcessInsertPostsAsync works through the queue, so a call that arrives
        /// meanwhile returns at once without doing anything.
        /// </summary>
        private bool _ProcessInsertPostsInCache = false;

        /// <summary>
        /// Guards every read and write of _LstPostInfosForInsert, which the queueing method and the
        /// processing loop reach from separate calls.
        /// </summary>
        private Object _LstPostInfosAddItemLock = new Object();
        private Object _LstPostInfosRemoveItemLock = new Object();

        /// <summary>
        /// Queue of posts to fetch and cache; entries are only marked IsProcessed, never removed
        /// one by one, so the list grows until ClearLstPostInfosForInsert empties it.
        /// </summary>
        private List<PostInfos> _LstPostInfosForInsert = new List<PostInfos>();

        #endregion

        #region Constructor

        /// <summary>
        /// create async database
        /// </summary>
        /// <param name="dbPath">database path</param>
        public DBSqliteAccess(string dbPath)
        {
            // Any failure during setup is printed and swallowed, leaving an instance whose tables
            // may not exist.
            try
            {
                _Database = new SQLiteAsyncConnection(dbPath, true);

                // Each async setup call is run to completion with Wait so the tables are ready
                // before the constructor returns; journal mode is set first so the later
                // statements run under WAL.
                Task.Factory.StartNew(() => SetJournalMode("WAL")).Unwrap().Wait();

                long? userVersion = null;
                // StartNew around an async method yields a nested task; waiting on the outer task
                // and reading Result of the inner one gives the stored version number.
                Task<Task<long>> userVersionTask = Task.Factory.StartNew(() => GetUserVersionAsync());
                userVersionTask.Wait();
                userVersion = userVersionTask.Result.Result;

                // Any mismatch, older or newer, rebuilds the cache: a stored 5 against 6 drops the
                // four tables, creates them from the current models, then writes 6 so the next
                // start skips this block.
                if (userVersion == null || userVersion != _UserDbVersion)
                {
                    _Database.DropTableAsync<CachePost>().Wait();
                    _Database.DropTableAsync<CachePostLink>().Wait();
                    _Database.DropTableAsync<CachePostTag>().Wait();
                    _Database.DropTableAsync<CachePostSubscription>().Wait();

                    _Database.CreateTableAsync<CachePost>().Wait();
                    _Database.CreateTableAsync<CachePostLink>().Wait();
                    _Database.CreateTableAsync<CachePostTag>().Wait();
                    _Database.CreateTableAsync<CachePostSubscription>().Wait();

                    Task.Factory.StartNew(() => SetUserVersionAsync(_UserDbVersion)).Unwrap().Wait();
                }

                // Vacuum is started without being awaited, so the constructor can return while it
                // still runs.
                if (!_VacuumInProcess)
                    Vacuum();
            }
            catch (System.Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        #endregion

        #region Multi-thread controllers

        /// <summary>
        /// Reads the integer SQLite keeps in the database header; a newly created file reports 0.
        /// </summary>
        public async Task<long> GetUserVersionAsync()
        {
            return await _Database.ExecuteScalarAsync<long>("PRAGMA user_version;");
        }

        public async Task SetUserVersionAsync(long version)
        {
            await _Database.ExecuteAsync("PRAGMA user_version =" + version + ";");
        }

        public async Task SetJournalMode(string mode)
        {
            // The mode is spliced into the statement, so only a value made of letters alone is
            // sent; anything with a digit, space or sign makes the call return without effect.
            if (mode != null && !mode.All(char.IsLetter))
                return;

            // The pragma answers with a row (the mode now in use), so it is read as a scalar.
            await _Database.ExecuteScalarAsync<string>("PRAGMA journal_mode = " + mode);
        }

        /// <summary>
        /// clean the database file (work like clean SVN)
        /// </summary>
        /// <returns></returns>
        public async Task Vacuum()
        {
            _VacuumInProcess = true;
            await _Database.ExecuteAsync("VACUUM");
            _VacuumInProcess = false;
        }

        /// <summary>
        /// set the timeout before concurent transaction fail
        /// </summary>
        /// <returns></returns>
        public async Task SetSQLiteTimeOut(double timeOut)
        {
            // SQLite reads busy_timeout in milliseconds; a statement blocked by another connection
            // retries for that long before it fails.
            await _Database.ExecuteAsync("PRAGMA busy_timeout = " + timeOut + ";");
        }

        #endregion

        #region Pre insertion method Post

        /// <summary>
        /// Queues a post unless an entry for that id already carries each flag asked for. With an
        /// entry for post 7 marked IsHome, a call for post 7 with isBookmarked adds a second entry,
        /// while a repeat call with isHome adds nothing. Processed entries still count, so a post
        /// is not queued again for the same flag until the queue is cleared.
        /// </summary>
        public void InsertPostInfosForNextInsert(int postId, bool isNotification, bool isBookmarked, bool isHome)
        {
            lock (_LstPostInfosAddItemLock)
            {
                List<PostInfos> lstPostInfoExisting = _LstPostInfosForInsert.Where(p => p.PostId == postId).ToList();
                bool isNewPostInfo = false;
                // With no entry for the id, a new one is always added, even when all three flags
                // are false.
                if (lstPostInfoExisting.Count == 0)
                    isNewPostInfo = true;
                else
                {
                    // The checks inside read the whole existing list rather than curP, so each
                    // pass gives the same answer; one requested flag missing from every existing
                    // entry is enough to add a new one.
                    foreach (PostInfos curP in lstPostInfoExisting)
                    {
                        if (isHome)
                        {
                            if (lstPostInfoExisting.Where(p => p.IsHome).ToList().FirstOrDefault() == null)
                                isNewPostInfo = true;
                        }
                        if (isNotification)
                        {
                            if (lstPostInfoExisting.Where(p => p.IsNotification).ToList().FirstOrDefault() == null)
                                isNewPostInfo = true;
                        }
                        if (isBookmarked)
                        {
                            if (lstPostInfoExisting.Where(p => p.IsBookmarked).ToList().FirstOrDefault() == null)
                                isNewPostInfo = true;
                        }
                    }

                }

                if (isNewPostInfo)
                {
                    PostInfos postInfo = new PostInfos();
                    postInfo.PostId = postId;
                    postInfo.IsNotification = isNotification;
                    postInfo.IsBookmarked = isBookmarked;
                    postInfo.IsHome = isHome;
                    // New entries start Waiting and unprocessed, which is what
                    // ProcessInsertPostsAsync picks up and tests.
                    postInfo.Status = eStatus.Waiting;
                    postInfo.IsProcessed = false;
                    _LstPostInfosForInsert.Add(postInfo);
                }
            }
        }

        #endregion

        #region Post

        #region Get 

        /// <summary>
        /// Return the post.
        /// </summary>
        /// <param name="postId"></param>
        /// <returns></returns>
        public async Task<Post> GetPostAsync(int postId)
        {
            // Stays null when no row has that PostId.
            Post result = null;

            string sql = string.Format("SELECT * FROM Post WHERE PostId = {0}", postId);
            var query = await _Database.QueryAsync<CachePost>(sql);

            if (query != null && query.Count > 0)
            {
                // Only the first matching row is used; its Id, not its PostId, keys the child
                // tables.
                var cachePost = query[0];
                result = Utils.ConvertToPost(cachePost);

                // Sources and attachments share the PostLink table and are told apart by IsSource.
                result.Sources = await GetPostLinksAsync(cachePost.Id, true);
                result.Attachments= await GetPostLinksAsync(cachePost.Id, false);
                result.Tags = await GetPostTagsAsync(cachePost.Id);
                result.Subscriptions = await GetPostSubscriptionsAsync(cachePost.Id);
            }

            return result;
        }

        /// <summary>
        /// The flags pick one view rather than combining; the filter builder below decides which
        /// one wins.
        /// </summary>
        public async Task<PostList> GetPostListAsync(bool isBookmarked, bool isNotification, bool isHome, bool onTopPostsOnly = false)
        {
            string sql = SqlGetAllCachePostFilteredAndSorted(isBookmarked, isNotification, isHome, onTopPostsOnly);

            return await GetPostListFromCachePostsAsync(sql);
        }

        private string SqlGetAllCachePostFilteredAndSorted(bool isBookmarked, bool isNotification, bool isHome, bool onTopPostsOnly = false)
        {
            // Precedence is bookmarked, then notification, then home, since each later check
            // replaces filter and sort. Bookmarked and notification both true give [IsBookmarked]
            // = 1 sorted by BookmarkDate; all false give [IsHome] = 0 sorted by PublicDate.
            string requestFilter = string.Format("[IsHome] = {0}", Convert.ToInt32(isHome));

            string orderBy = "PublicDate";

            if (isNotification)
            {
                requestFilter = string.Format("[IsNotification] = {0}", Convert.ToInt32(isNotification));
                orderBy = "NotificationDate";
            }
            if (isBookmarked)
            {
                requestFilter = string.Format("[IsBookmarked] = {0}", Convert.ToInt32(isBookmarked));
                orderBy = "BookmarkDate";
            }

            // The OnTop test is appended to whichever view filter won.
            if (onTopPostsOnly)
            {
                requestFilter += string.Format(" AND [OnTop] = {0} ", Convert.ToInt32(onTopPostsOnly));
            }

            // Newest first, which the trimming in ProcessInsertPostsAsync relies on to drop the
            // oldest rows.
            string sqlGetCachePost = "SELECT * FROM [Post] WHERE " + requestFilter + " ORDER BY [Post]." + orderBy + " DESC";

            return sqlGetCachePost;
        }

        #endregion

        #region Insert

        /// <summary>
        /// Drains the queue one entry at a time: look up the cached row, fetch the full post
        /// through the client, insert or replace it, then trim that entry's view to
        /// nbPostSavedInCache rows. A limit of zero or less, or a run already in progress, makes
        /// the call return at once.
        /// </summary>
        public async Task ProcessInsertPostsAsync(ApiClientBase apiClientBase, int userId, int languageId, int nbPostSavedInCache)
        {
            if (!_ProcessInsertPostsInCache)
            {
                if(nbPostSavedInCache > 0)
                {
                    try
                    {
                        _ProcessInsertPostsInCache = true;

                        PostInfos nextPostForInsert;
                        lock (_LstPostInfosAddItemLock)
                        {
                            // Only the lookup runs under the lock; the entry is then used outside
                            // it, and entries queued during the run are found by the later
                            // lookups.
                            nextPostForInsert = _LstPostInfosForInsert.Where(p => !p.IsProcessed).ToList().FirstOrDefault();
                        }

                        while (nextPostForInsert != null)
                        {
                            try
                            {
                                // first look for post already saved in cache 
                                CachePost cachePostExisting = await GetCachePost(nextPostForInsert.PostId);
                                
                                // then get complete post
                                Post post = null;

                                try
                                {
                                    // The client type decides which GetPost is called; a client of
                                    // none of these three types leaves post null.
                                    if (apiClientBase is ApiClientPost)
                                    {
                                        // get complete post
                                        post = await ((ApiClientPost)apiClientBase).GetPost(nextPostForInsert.PostId, userId, languageId, true, true);
                                    }
                                    if (apiClientBase is ApiClientBookmark)
                                    {
                                        // get complete post
                                        post = await ((ApiClientBookmark)apiClientBase).GetPost(nextPostForInsert.PostId, userId, languageId, true, true);
                                    }
                                    if (apiClientBase is ApiClientSubscription)
                                    {
                                        // get complete post
                                        post = await ((ApiClientSubscription)apiClientBase).GetPost(nextPostForInsert.PostId, userId, languageId, true, true);
                                    }
                                }
                                catch (System.Exception ex)
                                {
                                    Console.WriteLine(ex.Message);// If the user has a too recent version, the post can't be deserialized.
                                 
                                    post = null;
                                }

                                // With no post returned, the cached row is left alone and the
                                // entry keeps its Waiting status, but the trimming below still
                                // runs.
                                if (post != null)
                                {
                                    // A post not yet cached is inserted with the entry's flags.
                                    if (cachePostExisting == null)
                                    {
                                        await InsertPostAsync(post, nextPostForInsert.IsBookmarked, nextPostForInsert.IsNotification, nextPostForInsert.IsHome, nextPostForInsert.UserReadDate);
                                        nextPostForInsert.Status = eStatus.SuccessFull;
                                    }
                                    else
                                    {
                                        // A cached post is rewritten only for a Waiting entry, and
                                        // only when the server's VersionDate differs or the entry
                                        // adds a view flag the row lacks: a cached home post
                                        // queued again as bookmarked is rewritten with both flags,
                                        // while an unchanged repeat is marked Cancel.
                                        if (nextPostForInsert.Status == eStatus.Waiting && (cachePostExisting.VersionDate != post.Datas.VersionDate || cachePostExisting.IsBookmarked == false && nextPostForInsert.IsBookmarked == true || cachePostExisting.IsNotification == false && nextPostForInsert.IsNotification == true || cachePostExisting.IsHome == false && nextPostForInsert.IsHome == true))
                                        {
                                            await UpdatePostAsync(post, nextPostForInsert.IsBookmarked, nextPostForInsert.IsNotification, nextPostForInsert.IsHome, nextPostForInsert.UserReadDate);
                                            nextPostForInsert.Status = eStatus.SuccessFull;
                                        }
                                        else
                                            nextPostForInsert.Status = eStatus.Cancel;
                                    }
                                }

                                // then remove several post, the last post saved in case the list don't leave the list get so long...
                                string sql = this.SqlGetAllCachePostFilteredAndSorted(nextPostForInsert.IsBookmarked, nextPostForInsert.IsNotification, nextPostForInsert.IsHome);
                                
                                List<CachePost> lstCachePost = null;

                                try
                                {
                                    // A failed query leaves the list null, which skips the
                                    // trimming.
                                    lstCachePost = await _Database.QueryAsync<CachePost>(sql);
                                }
                                catch(System.Exception ex)
                                {
                                    Console.WriteLine(ex.Message);
                                }

                                // The query lists the matching view newest first, so every row
                                // past the limit is the oldest and leaves this view. For example, 25
                                // bookmarked rows with a limit of 20 lose the last 5. A row that
                                // another view still lists only loses this view's flag; the others
                                // are deleted.
                                if (lstCachePost != null && lstCachePost.Count > nbPostSavedInCache)
                                {
                                    for (int i = nbPostSavedInCache; i < lstCachePost.Count; i++)
                                    {
                                        CachePost cachePost = lstCachePost[i];
                                        // Clearing only the flags this entry carries keeps the row
                                        // in its other views: for a home entry IsHome becomes
                                        // false and IsBookmarked stays as it was.
                                        cachePost.IsBookmarked &= !nextPostForInsert.IsBookmarked;
                                        cachePost.IsNotification &= !nextPostForInsert.IsNotification;
                                        cachePost.IsHome &= !nextPostForInsert.IsHome;
                                        if (cachePost.IsBookmarked || cachePost.IsNotification || cachePost.IsHome)
                                            await _Database.UpdateAsync(cachePost);
                                        else
                                            await DeletePostAsync(cachePost);
                                    }
                                }
                                lstCachePost = null;
                            }
                            catch (Exception ex)
                            {
                                // A failure marks the entry Fail; it is still marked processed in
                                // finally, so the loop moves on instead of retrying it.
                                nextPostForInsert.Status = eStatus.Fail;
                                Console.WriteLine(ex.Message);

                            }
                            finally
                            {
                                // Marking the entry before the next lookup keeps the loop from
                                // picking it again.
                                nextPostForInsert.IsProcessed = true;

                                lock (_LstPostInfosAddItemLock)
                                {
                                    nextPostForInsert = _LstPostInfosForInsert.Where(p => !p.IsProcessed).ToList().FirstOrDefault();
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                    }
                    finally
                    {
                        // Reset in finally so a thrown error does not block later runs.
                        _ProcessInsertPostsInCache = false;
                    }
                }
            }
        }

        /// <summary>
        /// Writes the Post row first, then its tags, subscriptions, source links and attachment
        /// links, each given cachePost.Id read after the parent insert has run. Subscriptions may
        /// be null and are then skipped.
        /// </summary>
        private async Task InsertPostAsync(Post post, bool isBookmarked, bool isNotification, bool isHome, DateTime? userReadDate)
        {
            var cachePost = await Utils.ConvertToPostCache(post, isBookmarked, isNotification, isHome);
            await _Database.InsertAsync(cachePost);

            foreach(PostTag curPostTag in post.Tags)
            {
                var cachePostTag = Utils.ConvertToCachePostTag(curPostTag);
                cachePostTag.CachePostId = cachePost.Id;
                await _Database.InsertAsync(cachePostTag);
            }

            if (post.Subscriptions != null)
            {
                foreach (PostSubData curSubData in post.Subscriptions)
                {
                    var cachePostSub = Utils.ConvertToCachePostSubscription(curSubData);
                    cachePostSub.CachePostId = cachePost.Id;
                    await _Database.InsertAsync(cachePostSub);
                }
            }

            foreach (var source in post.Sources)
            {
                var cachePostLink = Utils.ConvertToCachePostLink(source, true);
                cachePostLink.CachePostId = cachePost.Id;
                await _Database.InsertAsync(cachePostLink);
            }

            foreach (var attachment in post.Attachments)
            {
                var cachePostLink = Utils.ConvertToCachePostLink(attachment, false);
                cachePostLink.CachePostId = cachePost.Id;
                await _Database.InsertAsync(cachePostLink);
            }
        }

        /// <summary>
        /// Replaces the cached rows for a post, and the new row keeps any view flag the old one
        /// had, so a refresh from one view never takes the post out of another. If no cached row
        /// has post.Datas.Id as its PostId, nothing is written.
        /// </summary>
        private async Task UpdatePostAsync(Post post, bool isBookmarked, bool isNotification, bool isHome, DateTime? userReadDate)
        {
            // delete the cached post
            var cachePost = await this.GetCachePost(post.Datas.Id);
            if(cachePost != null)
            {
                // don't loose notification/bookmark/home state
                isBookmarked = cachePost.IsBookmarked || isBookmarked;
                isNotification = cachePost.IsNotification || isNotification;
                isHome = cachePost.IsHome || isHome;

                // Deleting first keeps the old and new rows from both matching the same PostId.
                await DeletePostAsync(cachePost);

                await this.InsertPostAsync(post, isBookmarked, isNotification, isHome, userReadDate);
            }
        }

        #endregion

        #region Delete

        /// <summary>
        /// Removes the child rows before the Post row, since each child delete finds its rows
        /// through a subquery on Post and would match nothing once the parent is gone. Only PostId
        /// is read from the argument, so a row loaded with that column alone is enough. Errors are
        /// printed and swallowed, and deletes already run stay done.
        /// </summary>
        private async Task DeletePostAsync(CachePost cachePost)
        {
            try
            {
                string sqlPostTag = string.Format(@"
DELETE FROM PostTag WHERE PostTag.CachePostId IN (
    SELECT Post.Id FROM Post WHERE Post.PostId = {0}
)", cachePost.PostId);
                await _Database.ExecuteAsync(sqlPostTag);

                string sqlPostLink = string.Format(@"
DELETE FROM PostLink WHERE PostLink.CachePostId IN (
    SELECT Post.Id FROM Post WHERE Post.PostId = {0}
)", cachePost.PostId);
                await _Database.ExecuteAsync(sqlPostLink);

                string sqlPostSubscription = string.Format(@"
DELETE FROM PostSubscription WHERE PostSubscription.CachePostId IN (
    SELECT Post.Id FROM Post WHERE Post.PostId = {0}
)", cachePost.PostId);
                await _Database.ExecuteAsync(sqlPostSubscription);

                string sql = string.Format(@"DELETE FROM Post WHERE PostId = {0}", cachePost.PostId);
                await _Database.ExecuteAsync(sql);
            }
            catch(System.Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        #endregion

        #region Get subs methods about post

        /// <summary>
        /// Return the post summaries
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private async Task<PostList> GetPostListFromCachePostsAsync(string request)
        {
            // One summary is built per row, in the order the query returned them.
            List<PostListItem> postListItems = new List<PostListItem>();

            var cachePosts = await _Database.QueryAsync<CachePost>(request);

            foreach (var cachePost in cachePosts)
            {
                // fill each post summary (post, userlogged-related datas, UserTags)
                var curPostListItem = Utils.ConvertToPostListItem(cachePost);

                var postLinks = await GetPostLinksAsync(cachePost.Id, true);
                // The first source link, if any, supplies the summary's source name and URL.
                if (postLinks.Count > 0)
                {
                    var postLink = postLinks.First();
                    curPostListItem.SourceName = postLink.Label;
                    curPostListItem.SourceUrl = postLink.Url;
                }

                curPostListItem.Subscriptions = await this.GetPostSubscriptionsAsync(cachePost.Id);

                // Summary tags hold only the main tags, whereas GetPostAsync returns all of them.
                curPostListItem.Tags = await this.GetPostListItemSubDatasAsync(cachePost.Id);

                postListItems.Add(curPostListItem);
            }

            PostList pList = new PostList();
            // Everything comes back as a single page, so page size and total both equal the item
            // count; an empty view gives zero for both.
            pList.PageIndex = 1;
            pList.ResultsByPage = postListItems.Count;
            pList.Items = postListItems;
            pList.ResultsCount = postListItems.Count;
            pList.Subscription = null;

            return pList;
        }

        /// <summary>
        /// Returns the first row with that server PostId, or null when there is none.
        /// </summary>
        private async Task<CachePost> GetCachePost(int postId)
        {
            string sql = string.Format("SELECT * FROM [Post] WHERE [PostId] = {0}", postId);

            return (await _Database.QueryAsync<CachePost>(sql)).FirstOrDefault();
        }

        /// <summary>
        /// Drops every queued entry, processed or not; this is the only way entries leave the
        /// queue.
        /// </summary>
        public void ClearLstPostInfosForInsert()
        {
            lock (_LstPostInfosAddItemLock)
            {
                _LstPostInfosForInsert.Clear();
            }
        }

        /// <summary>
        /// The isSource flag selects sources (true) or attachments (false) for one cached row.
        /// </summary>
        private async Task<List<PostLink>> GetPostLinksAsync(int cachePostId, bool isSource)
        {
            List<PostLink> result = new List<PostLink>();
            string sql = string.Format("SELECT * FROM PostLink WHERE PostLink.CachePostId = {0} AND [IsSource] = {1}", cachePostId, Convert.ToInt32(isSource));

            var cachePostLinks = await _Database.QueryAsync<CachePostLink>(sql);
            foreach (var cachePostLink in cachePostLinks)
            {
                result.Add(Utils.ConvertToPostLink(cachePostLink));
            }

            return result;
        }

        /// <summary>
        /// Returns an empty list when the query fails, so callers always get a list to iterate.
        /// </summary>
        private async Task<List<CachePostTag>> GetCachePostTag(int cachePostId)
        {
            var result = new List<CachePostTag>();

            try
            {
                string sql = string.Format("SELECT * FROM PostTag WHERE PostTag.CachePostId = {0}", cachePostId);
                result = await _Database.QueryAsync<CachePostTag>(sql);
            }
            catch (System.Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            return result;
        }

        private async Task<List<PostTag>> GetPostTagsAsync(int cachePostId)
        {
            var result = new List<PostTag>();
            var cachePostTags = await GetCachePostTag(cachePostId);

            foreach(var cachePostTag in cachePostTags)
            {
                result.Add(Utils.ConvertToPostTag(cachePostTag));
            }

            return result;
        }

        /// <summary>
        /// Keeps only tags with IsMain set.
        /// </summary>
        private async Task<List<PostSubData>> GetPostListItemSubDatasAsync(int cachePostId)
        {
            var result = new List<PostSubData>();
            var cachePostTags = await GetCachePostTag(cachePostId);
            foreach (var postTag in cachePostTags)
            {
                if(postTag.IsMain)
                    result.Add(Utils.ConvertToPostListItemSubData(postTag));
            }

            return result;
        }

        private async Task<List<PostSubData>> GetPostSubscriptionsAsync(int cachePostId)
        {
            var result = new List<PostSubData>();
            var cachePostSubs = await GetCachePostSubscription(cachePostId);

            foreach (var cachePostSub in cachePostSubs)
            {
                result.Add(Utils.ConvertToPostSubData(cachePostSub));
            }

            return result;
        }

        /// <summary>
        /// Returns an empty list when the query fails, like GetCachePostTag.
        /// </summary>
        private async Task<List<CachePostSubscription>> GetCachePostSubscription(int cachePostId)
        {
            var result = new List<CachePostSubscription>();

            try
            {
                string sql = string.Format("SELECT * FROM PostSubscription WHERE PostSubscription.CachePostId = {0}", cachePostId);
                result = await _Database.QueryAsync<CachePostSubscription>(sql);
            }
            catch (System.Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            return result;
        }

        #endregion

        #region Clean method

        /// <summary>
        /// Empties the child tables before Post; an error stops the remaining deletes and is
        /// printed.
        /// </summary>
        public async Task ClearAllTable()
        {
            try
            {
                string sqlPostLink = "DELETE FROM PostLink";
                await _Database.ExecuteAsync(sqlPostLink);

                string sqlPostTag = "DELETE FROM PostTag";
                await _Database.ExecuteAsync(sqlPostTag);

                string sqlPostSub = "DELETE FROM PostSubscription";
                await _Database.ExecuteAsync(sqlPostSub);

                string sql = @"DELETE FROM Post";
                await _Database.ExecuteAsync(sql);
            }
            catch (System.Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Removes rows that belong only to the home view, with their children, then clears IsHome
        /// on every remaining row, so bookmarked and notification posts stay cached but leave the
        /// home view.
        /// </summary>
        public async Task ClearHomePagePosts()
        {
            try
            {
                // Only PostId is selected, which is all DeletePostAsync reads.
                string sql = @"SELECT Post.PostId FROM Post WHERE Post.IsHome = 1 AND Post.IsNotification = 0 AND Post.IsBookmarked = 0";
                var cachePosts = await _Database.QueryAsync<CachePost>(sql);
                if (cachePosts?.Count > 0)
                {
                    foreach (var cachePost in cachePosts)
                    {
                        await DeletePostAsync(cachePost);
                    }
                }

                string sqlKeepNotification = "UPDATE Post SET IsHome = 0";
                await _Database.ExecuteAsync(sqlKeepNotification);
            }
            catch (System.Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        #endregion 

        #endregion
    }

    /// <summary>
    /// One queued request: a post id, the views it should appear in, and the processing state the
    /// insert loop updates.
    /// </summary>
    public class PostInfos
    {
        public int PostId { get; set; }
        public DateTime? UserReadDate { get; set; }
        public bool IsNotification { get; set; }
        public bool IsBookmarked { get; set; }
        public bool IsHome { get; set; }
        public bool IsProcessed { get; set; }
        public eStatus Status { get; set; }
    }
}
