/*
 * Wraps the share-extension file cache for API callers: both methods forward to the object
 * returned by GetShareDBSqliteAccess, and any exception is logged and turned into a neutral
 * result.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DrateTix.DataAccess.Cache;
using KBSuite.ApiMobileDTO;

namespace DrateTix.DataAccess
{
    public class ApiClientShareFiles : ApiClientBase
    {
        public async Task<int> DeleteAllShareExtensionFiles()
        {
            try
            {
                return await GetShareDBSqliteAccess().DeleteAllShareExtensionFiles();
            }
            catch (Exception Ex)
            {
                Console.WriteLine(Ex);
                // On failure the caller gets 0, the same count an already empty table would give.
                return 0;
            }
        }

        public async Task<List<PostSuggestAttachment>> GetAllShareExtensionFiles()
        {
            try
            {
                return await GetShareDBSqliteAccess().GetAllShareExtensionFiles();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return new List<PostSuggestAttachment>();
            }
        }
    }
}
