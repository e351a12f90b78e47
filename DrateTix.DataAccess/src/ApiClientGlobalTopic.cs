/*
 * Thin wrappers over three mobile API calls about global topics. Each one builds a parameter
 * dictionary and returns the server's JSON reply deserialized as an int, a bool or a list.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using KBSuite.ApiMobileDTO;

namespace DrateTix.DataAccess
{
    public class ApiClientGlobalTopic : ApiClientBase
    {
        /// <summary>
        /// None of these calls touch the local cache, so they need a connection to give a result.
        /// </summary>
        public async Task<int> GetCurrentTopicForUser(int userId)
        {
            var parameters = new Dictionary<string, object>
            {
                { "userId", userId }
            };

            return await Get<int>("mobile", "GetCurrentTopicForUser", parameters);
        }

        public async Task<bool> DoesGlobalTopicExistOrIsStillAccessible(int userId, int globalTopicId)
        {
            var parameters = new Dictionary<string, object>
            {
                { "userId", userId },
                { "globalTopicId", globalTopicId }
            };

            return await Get<bool>("mobile", "DoesGlobalTopicExistOrIsStillAccessible", parameters);
        }

        public async Task<List<GlobalTopicResume>> LoadUserGlobalTopics(int userId, int languageId)
        {
            var parameters = new Dictionary<string, object>
            {
                { "userId", userId },
                { "languageId", languageId }
            };

            return await Get<List<GlobalTopicResume>>("mobile", "LoadUserGlobalTopics", parameters);
        }
    }
}
