using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using KBSuite.ApiMobileDTO;
using DrateTix.DataAccess.Cache.Models;
using SQLite;

namespace DrateTix.DataAccess.Cache
{
    public class DBShareFilesSQLiteAccess
    {
        readonly SQLiteAsyncConnection _Database;

        /// <summary>
        /// Schema version stored in user_version; changing it makes the next open drop and recreate
        /// the attachment table, which discards any stored files.
        /// </summary>
        const long _UserDbVersion = 7;
        bool _VacuumInProcess;

        public DBShareFilesSQLiteAccess(string dbPath)
        {
            try
            {
                _Database = new SQLiteAsyncConnection(dbPath, true);

                Task.Factory.StartNew(() => SetJournalMode("WAL")).Unwrap().Wait();

                long? userVersion = null;
                var task = Task.Factory.StartNew(() => GetUserVersionAsync());
                task.Wait();
                // The outer task only starts the query, so its Result is the inner task, and that
                // task's Result blocks until the version has been read.
                userVersion = task.Result.Result;

                // A new database reports user_version 0, so on the first open the table is created
                // and the version is stamped as 7.
                if (userVersion == null || userVersion != _UserDbVersion)
                {
                    _Database.DropTableAsync<CachePostSuggestAttachment>().Wait();
                    _Database.CreateTableAsync<CachePostSuggestAttachment>().Wait();

                    Task.Factory.StartNew(() => SetUserVersionAsync(_UserDbVersion)).Unwrap().Wait();
                }

                //check if Vacuum is not in process
                if (!_VacuumInProcess) Vacuum();
            }
            catch (Exception ex)
            {
                // Construction errors are logged and rethrown, so no object exists with a
                // half-prepared database.
                Console.WriteLine(ex.Message);
                throw;
            }
        }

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
            // Only non-empty, purely alphabetic modes reach the SQL string they are joined into;
            // anything else returns silently, so "WAL" passes and "WAL;" does not.
            if (string.IsNullOrEmpty(mode) || !mode.All(char.IsLetter)) return;
            // The pragma answers with a row (the mode now in use), so it is read as a scalar.
            await _Database.ExecuteScalarAsync<string>("PRAGMA journal_mode = " + mode);
        }

        /// <summary>
        /// The flag is raised only while VACUUM runs; the constructor starts this without awaiting
        /// it, so it may still be running after construction.
        /// </summary>
        public async Task Vacuum()
        {
            _VacuumInProcess = true;
            await _Database.ExecuteAsync("VACUUM");
            _VacuumInProcess = false;
        }

        public async Task SetSQLiteTimeOut(double timeOut)
        {
            await _Database.ExecuteAsync("PRAGMA busy_timeout = " + timeOut + ";");
        }

        #region Post Suggestion

        public async Task<List<PostSuggestAttachment>> GetAllShareExtensionFiles()
        {
            try
            {
                var result = new List<PostSuggestAttachment>();
                string sql = "SELECT * FROM CachePostSuggestAttachment";
                var attachments = await _Database.QueryAsync<CachePostSuggestAttachment>(sql);
                // Each row is mapped to a DTO carrying only Content and FileName; an empty table
                // gives an empty list.
                if (attachments?.Count > 0)
                {
                    foreach (var attachment in attachments)
                    {
                        result.Add(new PostSuggestAttachment()
                        {
                            Content = attachment.Content,
                            FileName = attachment.FileName
                        });
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return new List<PostSuggestAttachment>();
            }
        }

        public async Task<int> DeleteAllShareExtensionFiles()
        {
            try
            {
                string sql = "DELETE FROM CachePostSuggestAttachment";
                // Returns the deleted-row count reported by ExecuteAsync, or 0 on error.
                return await _Database.ExecuteAsync(sql);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return 0;
            }
        }

        #endregion
    }
}
