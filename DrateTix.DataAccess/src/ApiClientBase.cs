/*
 * Wraps calls to a JSON web API under /api/{controller}/{method}. Each request sends Basic
 * credentials, and each response is turned into a typed object. The class also hands out a local
 * SQLite cache that every client shares. Init must run on each client instance before its first
 * request, because the address and credentials belong to the instance. The cache object and both
 * database paths are static, so whichever Init ran last sets them for all clients. Typed and
 * dictionary overloads all lead to the two overloads that build the URL and headers.
 */
using System;
using System.Collections.Generic;
using DrateTix.DataAccess.Cache;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace DrateTix.DataAccess
{
    public abstract class ApiClientBase
    {
        private string _ApiAddress;
        private string _ApiLogin;
        private string _ApiPassword;
        /// <summary>
        /// Static, so one cache object is shared by all clients and derived classes;
        /// GetDBSqliteAccess creates it lazily and ClearDBSqliteAsync drops it.
        /// </summary>
        private static DBSqliteAccess _DBSqliteAccess;
        private static string _LocalPathCacheDb;
        private static string _LocalPathShareDb;
        protected int _ItemsCountPerPage;

        public void Init(string apiAddress, string apiLogin, string apiPassword, int itemsCountPerPage, string localPathCacheDb, string localPathShareDb)
        {
            _ApiAddress = apiAddress;
            _ApiLogin = apiLogin;
            _ApiPassword = apiPassword;
            _ItemsCountPerPage = itemsCountPerPage;
            _LocalPathCacheDb = localPathCacheDb;
            _LocalPathShareDb = localPathShareDb;
        }

        protected async Task<T> Get<T>(string controllerName, string methodName)
        {
            // The cast picks the string overload, since a bare null would match both the string
            // and the dictionary overloads; a null query adds no '?' to the URL.
            return await Get<T>(controllerName, methodName, (string)null);
        }

        protected async Task Get(string controllerName, string methodName)
        {
            await Get(controllerName, methodName, (string)null);
        }

        protected async Task<T> Get<T>(string controllerName, string methodName, Dictionary<string, object> queryParameters)
        {
            return await Get<T>(controllerName, methodName, BuildRequestQueryPart(queryParameters));
        }

        protected async Task Get(string controllerName, string methodName, Dictionary<string, object> queryParameters)
        {
            await Get(controllerName, methodName, BuildRequestQueryPart(queryParameters));
        }

        protected async Task<T> Get<T>(string controllerName, string methodName, string query)
        {
            // The status code is not inspected here: whatever body comes back is parsed into T,
            // and the message is disposed once read.
            using var httpResponseMessage = await Get(controllerName, methodName, query).ConfigureAwait(false);
            var result = await httpResponseMessage.Content.ReadAsStringAsync().ConfigureAwait(false);
            return JsonConvert.DeserializeObject<T>(result);
        }

        protected async Task<HttpResponseMessage> Get(string controllerName, string methodName, string query)
        {
            // Example: controller "mobile", method "GetMenu" and query "userId=5" give
            // {address}/api/mobile/GetMenu?userId=5.
            var url = $"{_ApiAddress}/api/{controllerName}/{methodName}";
            if (!string.IsNullOrEmpty(query))
                url += $"?{query}";

            // The credential is base64 of UTF-8 "login:password"; login "a" and password "b" give
            // "Basic YTpi".
            var authData = Convert.ToBase64String(Encoding.UTF8.GetBytes($"{_ApiLogin}:{_ApiPassword}"));

            using var client = new HttpClient();
            client.DefaultRequestHeaders.Add("Accept", "application/json");
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", authData);
            return await client.GetAsync(url);
        }

        protected async Task<R> Post<T, R>(string controllerName, string methodName, T model)
        {
            using var httpResponseMessage = await Post(controllerName, methodName, model).ConfigureAwait(false);
            var result = await httpResponseMessage.Content.ReadAsStringAsync().ConfigureAwait(false);
            return JsonConvert.DeserializeObject<R>(result);
        }

        protected async Task<HttpResponseMessage> Post<T>(string controllerName, string methodName, T model)
        {
            var url = $"{_ApiAddress}/api/{controllerName}/{methodName}";

            var authData = Convert.ToBase64String(Encoding.UTF8.GetBytes($"{_ApiLogin}:{_ApiPassword}"));

            using var client = new HttpClient();
            client.DefaultRequestHeaders.Add("Accept", "application/json");
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", authData);

            var jsonString = JsonConvert.SerializeObject(model);

            using var httpContent = new ByteArrayContent(Encoding.UTF8.GetBytes(jsonString));
            httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");

            return await client.PostAsync(url, httpContent).ConfigureAwait(false);
        }

        /// <summary>
        /// Joins key=value pairs with '&amp;' and skips null values, so an optional parameter such
        /// as a null globalTopicId is left out entirely. Strings are URL-encoded, a DateTime uses
        /// the invariant yyyy-MM-dd HH:mm:ss form, and other values use ToString. Example:
        /// userId=5, globalTopicId=null, text="a b" gives "userId=5&amp;text=a+b". An empty
        /// dictionary gives "", which means no query.
        /// </summary>
        protected string BuildRequestQueryPart(Dictionary<string, object> queryParameters)
        {
            var queryPart = "";
            foreach (var queryKey in queryParameters.Keys)
            {
                if (queryParameters[queryKey] != null)
                {
                    // The separator only goes before the second and later emitted pairs, so
                    // skipped nulls never leave a stray '&'.
                    if (!string.IsNullOrEmpty(queryPart))
                        queryPart += "&";

                    string valueToString;
                    if (queryParameters[queryKey] is DateTime)
                    {
                        var date = (DateTime)queryParameters[queryKey];
                        valueToString = date.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                    }
                    else if (queryParameters[queryKey] is string)
                    {
                        valueToString = System.Web.HttpUtility.UrlEncode(queryParameters[queryKey].ToString());
                    }
                    else
                    {
                        valueToString = queryParameters[queryKey].ToString();
                    }
                    queryPart += queryKey + "=" + valueToString;
                }
            }
            return queryPart;
        }

        /// <summary>
        /// Returns the shared cache or null. False empties and drops any existing cache, so the
        /// call returns null. True creates a cache from the cache path when that path is set and
        /// none exists yet.
        /// </summary>
        public async Task<DBSqliteAccess> GetDBSqliteAccess(bool cacheIsActive)
        {
            if (cacheIsActive == false && _DBSqliteAccess != null)
                await ClearDBSqliteAsync();

            if (cacheIsActive && string.IsNullOrEmpty(_LocalPathCacheDb) == false && _DBSqliteAccess == null)
                _DBSqliteAccess = new DBSqliteAccess(_LocalPathCacheDb);
            
            return _DBSqliteAccess;
        }

        public async Task ClearDBSqliteAsync()
        {
            try
            {
                // Exceptions only go to the console; if ClearAllTable throws, the field is not
                // reset and the same instance stays in use.
                if(_DBSqliteAccess != null)
                {
                    await _DBSqliteAccess.ClearAllTable();
                    _DBSqliteAccess.ClearLstPostInfosForInsert();
                    _DBSqliteAccess = null;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Unlike the cache, a new share database accessor is built on every call, from the path
        /// given to Init.
        /// </summary>
        public DBShareFilesSQLiteAccess GetShareDBSqliteAccess()
        {
            return new DBShareFilesSQLiteAccess(_LocalPathShareDb);
        }
    }
}
