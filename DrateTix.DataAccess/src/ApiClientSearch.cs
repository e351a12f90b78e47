/*
 * Search suggestions and clearing of a user's text search history through the mobile API;
 * ApiClientMain reads the recent searches.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using KBSuite.ApiMobileDTO;

namespace DrateTix.DataAccess
{
    public class ApiClientSearch : ApiClientBase
    {
        public async Task<SearchSuggestions> GetSearchSuggestions(int userId, int? globalTopicId, int count = 10)
        {
            // count defaults to 10, and a null globalTopicId is left out of the query.
            var parameters = new Dictionary<string, object>
            {
                { "userId", userId },
                { "count", count },
                { "globalTopicId", globalTopicId }
            };
            return await Get<SearchSuggestions>("mobile", "GetSearchSuggestions", parameters);
        }

        public async Task DeleteTextSearchHistory(int userId)
        {
            var parameters = new Dictionary<string, object>
            {
                { "userId", userId }
            };

            // The route is DeleteLastTextSearches, and the response body is not read.
            await Get("mobile", "DeleteLastTextSearches", parameters);
        }


    }
}
