/*
 * Fetches the navigation menu and single menu levels from the mobile API. The user, the language
 * and an optional global topic go as query parameters.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using KBSuite.ApiMobileDTO;

namespace DrateTix.DataAccess
{
    public class ApiClientMenu : ApiClientBase
    {
        public async Task<List<MenuItem>> GetMenu(int userId, int languageId, int? globalTopicId)
        {
            var parameters = new Dictionary<string, object>
            {
                { "userId", userId },
                { "languageId", languageId },
                { "globalTopicId", globalTopicId }
            };
            return await Get<List<MenuItem>>("mobile", "GetMenu", parameters);
        }

        public async Task<MenuLevel> GetMenuLevel(eMenuItemType itemType, int itemId, string itemHierachicalId, int userId, int languageId, int? globalTopicId = null)
        {
            // itemType goes through ToString, so an enum member is sent by name; itemHierachicalId
            // is URL-encoded and dropped when null, as is a null globalTopicId.
            var parameters = new Dictionary<string, object>
            {
                { "itemType", itemType },
                { "itemId", itemId },
                { "itemHierachicalId", itemHierachicalId },
                { "userId", userId },
                { "languageId", languageId },
                { "globalTopicId", globalTopicId }
            };
            return await Get<MenuLevel>("mobile", "GetMenuLevel", parameters);
        }
    }
}
