/*
 * Wraps the server's mobile user endpoints: the sign-in check, session connect and verify, profile
 * read, update, creation and deletion, the unread notification count, the email and password
 * checks, and adding or removing a push token. Each method either builds a parameter dictionary or
 * takes a DTO, sends it through the inherited Get or Post of ApiClientBase, and returns the
 * deserialized answer without changing it. Login and password values for CheckUser and
 * IsPasswordValid travel in a POST body. The two token methods return no value to the caller.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using KBSuite.ApiMobileDTO;

namespace DrateTix.DataAccess
{
    public class ApiClientUser : ApiClientBase
    {
        /// <summary>
        /// A null result carries no user id, so callers treat it as a failed sign-in.
        /// </summary>
        public async Task<int?> CheckUser(string login, string password)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>
            {
                { "login", login },
                { "password", password }
            };

            // The login and password go in the request body, not in the URL.
            return await Post<Dictionary<string, object>, int?>("mobile", "CheckUser", parameters);
        }

        /// <summary>
        /// ConnectUser and VerifyUser build their parameters the same way, so a change to the
        /// optional-topic rule must be made in both.
        /// </summary>
        public async Task<bool> ConnectUser(int userId, bool isAndroid, int? globalTopicId = null)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>
            {
                { "userId", userId },
                { "isAndroid", isAndroid }
            };

            // The topic is added only when set, so the server sees no globalTopicId key at all
            // instead of an empty value.
            if (globalTopicId.HasValue)
            {
                parameters.Add("globalTopicId", globalTopicId.Value);
            }

            return await Get<bool>("mobile", "ConnectUser", parameters);
        }

        /// <summary>
        /// Sends the date the app last connected along with the user, for a server-side check; same
        /// optional-topic rule as ConnectUser.
        /// </summary>
        public async Task<bool> VerifyUser(int userId, DateTime mobileAppConnectionDate, bool isAndroid, int? globalTopicId = null)
        {
            // The date is stored as a DateTime object, so its text form in the request depends on
            // how the base Get writes parameter values.
            Dictionary<string, object> parameters = new Dictionary<string, object>
            {
                { "userId", userId },
                { "mobileAppConnectionDate", mobileAppConnectionDate },
                { "isAndroid", isAndroid }
            };

            if (globalTopicId.HasValue)
            {
                parameters.Add("globalTopicId", globalTopicId.Value);
            }

            return await Get<bool>("mobile", "VerifyUser", parameters);
        }

        public async Task<User> GetUser(int userId)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>
            {
                { "userId", userId }
            };

            return await Get<User>("mobile", "GetUser", parameters);
        }

        public async Task<bool?> DeleteUserAccount(int userId)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>
            {
                { "userId", userId }
            };

            // Nullable so a missing answer can be told apart from an explicit false.
            return await Get<bool?>("mobile", "DeleteUserAccount", parameters);
        }

        /// <summary>
        /// The whole UserUpdate object becomes the request body, and the server's string reply is
        /// returned without any checks.
        /// </summary>
        public async Task<string> UpdateUser(UserUpdate user)
        {
            return await Post<UserUpdate, string>("mobile", "UpdateUser", user);
        }

        public async Task<UserCreateResult> CreateUser(UserCreate user)
        {
            return await Post<UserCreate, UserCreateResult>("mobile", "CreateUser", user);
        }

        /// <summary>
        /// Here globalTopicId is added even when null, so a null value goes to Get instead of the
        /// key being left out as in ConnectUser.
        /// </summary>
        public async Task<int> GetUnreadNotificationsCount(int userId, int? globalTopicId)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>
            {
                { "userId", userId },
                { "globalTopicId", globalTopicId }
            };

            return await Get<int>("mobile", "GetUnreadNotificationsCount", parameters);
        }

        public async Task<bool> IsEmailAlreadyUsed(string email)
        {
            // The email is sent as a query parameter through Get, while IsPasswordValid below
            // sends its password in a POST body.
            Dictionary<string, object> parameters = new Dictionary<string, object> { { "email", email } };
            return await Get<bool>("mobile", "IsEmailAlreadyUsed", parameters);
        }

        public async Task<PasswordResult> IsPasswordValid(string password, int languageId)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object> { { "password", password }, { "languageId", languageId } };
            return await Post<Dictionary<string, object>, PasswordResult>("mobile", "IsPasswordValid", parameters);
        }

        public async Task<string> SendPasswordForgottenEmail(string email, int languageId)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object> { { "email", email }, { "languageId", languageId } };
            // The server's reply string is returned without any check or parsing.
            return await Get<string>("mobile", "SendPasswordForgottenEmail", parameters);
        }

        public async Task RefreshMobileToken(int userId, string token, bool isAndroid)
        {
            // The key is tokenId even though the argument is named token, and the server reads
            // this key.
            Dictionary<string, object> parameters = new Dictionary<string, object>
            {
                { "userId", userId },
                { "tokenId", token },
                {"isAndroid", isAndroid }
            };

            await Get("mobile", "RefreshMobileToken", parameters);
        }

        public async Task DeleteMobileToken(int userId, string token)
        {
            // This uses the same tokenId key as RefreshMobileToken, so the two methods must stay
            // in line if that name changes.
            Dictionary<string, object> parameters = new Dictionary<string, object>
            {
                { "userId", userId },
                { "tokenId", token }
            };

            await Get("mobile", "DeleteMobileToken", parameters);
        }
    }
}
