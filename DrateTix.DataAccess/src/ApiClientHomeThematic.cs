/*
 * Reads and edits a user's home thematics through the mobile API. It lists them, creates one from
 * a tag or a tag category, and deletes one by id, all as GET requests with query parameters.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using KBSuite.ApiMobileDTO;

namespace DrateTix.DataAccess
{
    public class ApiClientHomeThematic : ApiClientBase
    {
        public async Task<List<HomeThematic>> GetHomeThematics(int userId, int languageId, int? globalTopicId)
        {
            // A null globalTopicId is dropped from the query rather than sent empty.
            var parameters = new Dictionary<string, object>
            {
                { "userId", userId },
                { "languageId", languageId },
                { "globalTopicId", globalTopicId }
            };

            return await Get<List<HomeThematic>>("mobile", "GetHomeThematics", parameters);
        }

        public async Task<int> CreateTagThematic(int userId, int tagId)
        {
            var parameters = new Dictionary<string, object>
            {
                { "userId", userId },
                { "tagId", tagId }
            };

            // The route is CreateHomeTagThematic, not the method name; the int reply is returned
            // as the server sends it.
            return await Get<int>("mobile", "CreateHomeTagThematic", parameters);
        }

        public async Task<int> CreateTagCategoryThematic(int userId, int tagCategoryId)
        {
            var parameters = new Dictionary<string, object>
            {
                { "userId", userId },
                { "tagCategoryId", tagCategoryId }
            };

            return await Get<int>("mobile", "CreateHomeTagCategoryThematic", parameters);
        }

        public async Task DeleteThematic(int id)
        {
            var parameters = new Dictionary<string, object>
            {
                { "id", id }
            };

            // Only the thematic id is sent, and the response body is not read.
            await Get("mobile", "DeleteHomeThematic", parameters);
        }
    }
}
