/*
 * General platform calls on the mobile API: site and theme information, languages, recent
 * searches, menu appearance flags and the privacy policy link. URL identification is the only call
 * here sent as a JSON POST. The class also exposes a wipe of the SQLite cache shared by all
 * clients.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using KBSuite.ApiMobileDTO;

namespace DrateTix.DataAccess
{
    public class ApiClientMain : ApiClientBase
    {
        public async Task<WebsiteInfos> GetKBPlatformInfos(int? userId, int? globalTopicId)
        {
            // Without a userId no query is sent at all, so globalTopicId is ignored too; with a
            // userId, a null globalTopicId is simply left out.
            if (userId != null)
            {
                var parameters = new Dictionary<string, object>
                {
                    { "userId", userId.Value },
                    { "globalTopicId", globalTopicId }
                };
                return await Get<WebsiteInfos>("mobile", "GetKBPlatformInfos", parameters);
            }
            else
            {
                return await Get<WebsiteInfos>("mobile", "GetKBPlatformInfos");
            }
        }

        public async Task<ThemeInfos> GetThemeInfos(int? userId, int? globalTopicId)
        {
            // Same rule as GetKBPlatformInfos: globalTopicId reaches the server only together with
            // a userId.
            if (userId != null)
            {
                var parameters = new Dictionary<string, object>
                {
                    { "userId", userId.Value },
                    { "globalTopicId", globalTopicId }
                };
                return await Get<ThemeInfos>("mobile", "GetThemeInfos", parameters);
            }
            else
            {
                return await Get<ThemeInfos>("mobile", "GetThemeInfos");
            }
        }

        public async Task<List<Language>> GetLanguages()
        {
            return await Get<List<Language>>("mobile", "GetLanguages");
        }

        public async Task<UrlDatas> IdentifyUrl(string url, int? userId)
        {
            // Sent as a JSON body, where a null UserId is serialized as JSON null instead of being
            // dropped as it would be in a query string.
            var data = new UrlToIdentify
            {
                Url = url,
                UserId = userId
            };

            return await Post<UrlToIdentify, UrlDatas>("mobile", "IdentifyUrl", data);
        }

        public async Task<List<string>> GetLastTextSearches(int userId, int count = 5)
        {
            var parameters = new Dictionary<string, object>
            {
                { "userId", userId },
                { "count", count }
            };

            return await Get<List<string>>("mobile", "GetLastTextSearches", parameters);
        }

        public async Task ClearDBSqlite()
        {
            // Empties and drops the cache that every client shares; the next GetDBSqliteAccess
            // call with caching on builds a new one.
            await ClearDBSqliteAsync();
        }

        public async Task<bool> GetIfMenuIconBars(int userId, int? globalTopicId)
        {
            var parameters = new Dictionary<string, object>
            {
                { "userId", userId },
                { "globalTopicId", globalTopicId }
            };
            // The route is IsMenuIconBars, not the method name.
            return await Get<bool>("mobile", "IsMenuIconBars", parameters);
        }

        public async Task<bool> IsAppearanceMenuSetAsGeneralMenu(int userId, int? globalTopicId)
        {
            var parameters = new Dictionary<string, object>
            {
                { "userId", userId },
                { "globalTopicId", globalTopicId }
            };
            return await Get<bool>("mobile", "IsAppearanceMenuSetAsGeneralMenu", parameters);
        }

        /// <summary>
        /// Retourne le lien vers la politique de confidentialité. 
        /// </summary>
        /// <returns>Le path vers la politique de confidentialité.</returns>
        public async Task<string> GetPrivacyPolicyLink(int languageId)
        {
            var parameters = new Dictionary<string, object>
            {
                { "languageId", languageId }
            };

            // The body is parsed as JSON, so the link has to arrive as a JSON string.
            return await Get<string>("mobile", "GetPrivacyPolicyLink", parameters);
        }
    }
}
