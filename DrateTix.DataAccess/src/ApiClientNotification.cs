/*
 * Notification calls on the mobile API: an unread count, plus two mark-as-read requests, one for
 * all notifications and one for a single post. The mark-as-read calls send GET requests and ignore
 * the response body.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DrateTix.DataAccess
{
    public class ApiClientNotification : ApiClientBase
    {
        public async Task<int> GetUnreadNotificationsCount(int userId, int? globalTopicId)
        {
            var parameters = new Dictionary<string, object>
            {
                { "userId", userId },
                { "globalTopicId", globalTopicId }
            };

            return await Get<int>("mobile", "GetUnreadNotificationsCount", parameters);
        }

        public async Task SetAllNotificationsAsRead(int userId, int? globalTopicId)
        {
            // A null globalTopicId is left out of the query, so the server then sees only userId.
            var parameters = new Dictionary<string, object>
            {
                { "userId", userId },
                { "globalTopicId", globalTopicId }
            };

            await Get("mobile", "SetAllNotificationsAsRead", parameters);
        }

        public async Task SetPostNotificationsAsRead(int postId, int userId)
        {
            var parameters = new Dictionary<string, object>
            {
                { "userId", userId },
                { "postId", postId }
            };

            await Get("mobile", "SetPostNotificationsAsRead", parameters);
        }
    }
}
