/*
 * User data objects. User is the profile returned by the platform. UserCreate and UserUpdate are
 * requests, and UserUpdate carries an optional old and new password. UserCreateResult and
 * PasswordResult are the platform's answers.
 */
namespace KBSuite.ApiMobileDTO
{
    public class User
    {
        public int Id { get; set; }
        public bool IsPostAdmin { get; set; }
        /// <summary>
        /// CheckSetUserCanSuggestPost copies this into Settings.UserCanSuggest.
        /// </summary>
        public bool CanSuggestPost { get; set; }
        public bool CanDeleteAccountFromMobile { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
    }

    public class UserCreate
    {
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Password { get; set; }
        public int LanguageId { get; set; }
    }

    public class UserUpdate
    {
        public User UserInfos { get; set; }
        /// <summary>
        /// The old and new password, grouped together and kept apart from the profile fields in
        /// UserInfos.
        /// </summary>
        public UserPassword Password { get; set; }
        public int LanguageId { get; set; }
    }

    public class UserPassword
    {
        public string Old { get; set; }
        public string New { get; set; }
    }

    public class UserCreateResult
    {
        public int Id { get; set; }
        /// <summary>
        /// The text that comes back with the new account's Id.
        /// </summary>
        public string Message { get; set; }
    }

    public class PasswordResult
    {
        public bool IsValid { get; set; }
        public string SecurityMessage { get; set; }
    }
}
