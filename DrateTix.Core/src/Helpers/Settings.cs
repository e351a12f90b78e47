/*
 * Keeps the app's state in Xamarin.Essentials Preferences, one key per property, named after it,
 * so each read or write goes straight to storage and survives a restart. Most values fall back to
 * a fixed default when their key was never set. The nullable int and date values instead treat a
 * missing key as null, and setting them to null removes the key, through the helpers at the end.
 * The methods group writes that belong together: storing or clearing the signed-in user, putting
 * back the bundled theme, and refreshing the notification badge from the platform. Api reads the
 * platform url and the cache path from here each time it makes a client.
 */
namespace DrateTix.Core.Helpers
{
    // Application settings, kept in the preferences so they survive a restart
    #region Using
    using System;
    using System.Threading.Tasks;

    using DrateTix.DataAccess;
    using Xamarin.Essentials;
    #endregion

    public static class Settings
    {
        #region Constants
        // The bundled look, used until the platform's theme is set
        private const string DefaultColorLogoUrl = "logo_color.png";
        /// <summary>
        /// Only a file name, not a path: DownloadLogoAsync falls back to this name when a logo is
        /// missing or fails to download.
        /// </summary>
        private const string DefaultWhiteLogoUrl = "logo_white.png";
        /// <summary>
        /// A "#rrggbb" colour, the same form as ThemeInfos.MainColor, which replaces it.
        /// </summary>
        private const string DefaultMainAndroidColor = "#00355e";
        #endregion

        #region User
        /// <summary>
        /// Null while no one is signed in. UpdateBadgeNumber and the user API calls read
        /// UserId.Value, so they need a stored user.
        /// </summary>
        public static int? UserId { get => GetInt(nameof(UserId)); set => SetInt(nameof(UserId), value); }
        public static string UserLogin { get => Preferences.Get(nameof(UserLogin), null); set => Preferences.Set(nameof(UserLogin), value); }
        /// <summary>
        /// GetApplciationLaunchState needs both this and UserId to be set before it reports a
        /// connected user; if either is null it returns CONNECTED_MODE_NOT_UPGRADABLE.
        /// </summary>
        public static DateTime? UserConnectionDateTime { get => GetDate(nameof(UserConnectionDateTime)); set => SetDate(nameof(UserConnectionDateTime), value); }
        /// <summary>
        /// Null means no global topic is chosen. GetAndSetWebsitePlatformInfos overwrites it only
        /// when the platform returns a non-null id, so a null from the platform keeps the stored
        /// one.
        /// </summary>
        public static int? GlobalTopicId { get => GetInt(nameof(GlobalTopicId)); set => SetInt(nameof(GlobalTopicId), value); }
        /// <summary>
        /// Stays 0 until ChangeSettingsLanguageAvailabilityAsync or ChangeLanguage stores the id of
        /// a language the platform offers.
        /// </summary>
        public static int LanguageId { get => Preferences.Get(nameof(LanguageId), 0); set => Preferences.Set(nameof(LanguageId), value); }
        public static string LanguageCode { get => Preferences.Get(nameof(LanguageCode), "en"); set => Preferences.Set(nameof(LanguageCode), value); }
        public static bool UserCanSuggest { get => Preferences.Get(nameof(UserCanSuggest), false); set => Preferences.Set(nameof(UserCanSuggest), value); }
        #endregion

        #region Platform
        /// <summary>
        /// Null until an address is entered. Clients made by Api keep the url they were given, so a
        /// change reaches them only after Api.ClearClients.
        /// </summary>
        public static string KBPlatformUrl { get => Preferences.Get(nameof(KBPlatformUrl), null); set => Preferences.Set(nameof(KBPlatformUrl), value); }
        public static string KBPlatformVersionNumber { get => Preferences.Get(nameof(KBPlatformVersionNumber), null); set => Preferences.Set(nameof(KBPlatformVersionNumber), value); }
        public static string PlatformName { get => Preferences.Get(nameof(PlatformName), null); set => Preferences.Set(nameof(PlatformName), value); }
        public static bool HasSSO { get => Preferences.Get(nameof(HasSSO), false); set => Preferences.Set(nameof(HasSSO), value); }
        public static string SSOUrl { get => Preferences.Get(nameof(SSOUrl), null); set => Preferences.Set(nameof(SSOUrl), value); }
        public static bool IntermediateLoginPage { get => Preferences.Get(nameof(IntermediateLoginPage), false); set => Preferences.Set(nameof(IntermediateLoginPage), value); }
        public static bool IsStarter { get => Preferences.Get(nameof(IsStarter), false); set => Preferences.Set(nameof(IsStarter), value); }
        public static bool IsKBSuite { get => Preferences.Get(nameof(IsKBSuite), false); set => Preferences.Set(nameof(IsKBSuite), value); }
        public static bool HasIPFiltering { get => Preferences.Get(nameof(HasIPFiltering), false); set => Preferences.Set(nameof(HasIPFiltering), value); }
        /// <summary>
        /// Stored as the enum's int value, so the default 0 reads as ePostShare.URL. The value is
        /// set from the platform's text, and a name that does not parse also gives URL.
        /// </summary>
        public static ePostShare PostShareState { get => (ePostShare)Preferences.Get(nameof(PostShareState), 0); set => Preferences.Set(nameof(PostShareState), (int)value); }
        #endregion

        #region Theme and display
        public static string MainAndroidColor { get => Preferences.Get(nameof(MainAndroidColor), DefaultMainAndroidColor); set => Preferences.Set(nameof(MainAndroidColor), value); }
        /// <summary>
        /// Holds either the bundled file name or the full local path of the file that SetThemeAsync
        /// downloaded, never the platform's web url.
        /// </summary>
        public static string ColorLogoUrl { get => Preferences.Get(nameof(ColorLogoUrl), DefaultColorLogoUrl); set => Preferences.Set(nameof(ColorLogoUrl), value); }
        public static string WhiteLogoUrl { get => Preferences.Get(nameof(WhiteLogoUrl), DefaultWhiteLogoUrl); set => Preferences.Set(nameof(WhiteLogoUrl), value); }
        public static bool IsMenuIconBars { get => Preferences.Get(nameof(IsMenuIconBars), false); set => Preferences.Set(nameof(IsMenuIconBars), value); }
        public static bool HomePageTextOnly { get => Preferences.Get(nameof(HomePageTextOnly), false); set => Preferences.Set(nameof(HomePageTextOnly), value); }
        #endregion

        #region Cache
        public static bool CacheIsActive { get => Preferences.Get(nameof(CacheIsActive), true); set => Preferences.Set(nameof(CacheIsActive), value); }
        /// <summary>
        /// Defaults to 20 when never set.
        /// </summary>
        public static int NbPostSavedInCache { get => Preferences.Get(nameof(NbPostSavedInCache), 20); set => Preferences.Set(nameof(NbPostSavedInCache), value); }
        /// <summary>
        /// Null until set. Api passes it to each new client's Init, so, as with the url, clients
        /// made earlier keep the old path.
        /// </summary>
        public static string LocalPathCacheDb { get => Preferences.Get(nameof(LocalPathCacheDb), null); set => Preferences.Set(nameof(LocalPathCacheDb), value); }
        #endregion

        #region Notifications
        public static bool NotificationsActivated { get => Preferences.Get(nameof(NotificationsActivated), false); set => Preferences.Set(nameof(NotificationsActivated), value); }
        public static bool NotificationsAndroidSupport { get => Preferences.Get(nameof(NotificationsAndroidSupport), false); set => Preferences.Set(nameof(NotificationsAndroidSupport), value); }
        public static bool NotificationsTokenSent { get => Preferences.Get(nameof(NotificationsTokenSent), false); set => Preferences.Set(nameof(NotificationsTokenSent), value); }
        public static string Token { get => Preferences.Get(nameof(Token), null); set => Preferences.Set(nameof(Token), value); }
        /// <summary>
        /// Set from the platform by UpdateBadgeNumber and reset to 0 by UnsetUser.
        /// </summary>
        public static int NotificationBadgeNumber { get => Preferences.Get(nameof(NotificationBadgeNumber), 0); set => Preferences.Set(nameof(NotificationBadgeNumber), value); }
        #endregion

        #region Tutorials
        public static bool HasSeenNotificationsTutorial { get => Preferences.Get(nameof(HasSeenNotificationsTutorial), false); set => Preferences.Set(nameof(HasSeenNotificationsTutorial), value); }
        public static bool HasSeenNewPostCreationTutorial { get => Preferences.Get(nameof(HasSeenNewPostCreationTutorial), false); set => Preferences.Set(nameof(HasSeenNewPostCreationTutorial), value); }
        /// <summary>
        /// Null means the tutorial has not been seen; a missing key reads as null through GetDate.
        /// </summary>
        public static DateTime? HomeThematicTutorialSeenDateTime { get => GetDate(nameof(HomeThematicTutorialSeenDateTime)); set => SetDate(nameof(HomeThematicTutorialSeenDateTime), value); }
        #endregion

        #region Methods
        /// <summary>
        /// Stores the connected user; the login is kept after a logout to prefill the login box.
        /// </summary>
        public static void SetUser(int userId, string login)
        {
            UserId = userId;
            UserLogin = login;
        }

        /// <summary>
        /// Clears everything tied to the signed-in user but keeps the platform, the language, the
        /// theme and the login name. After this call GetApplciationLaunchState sees no user,
        /// because UserId is null.
        /// </summary>
        public static void UnsetUser()
        {
            UserId = null;
            UserConnectionDateTime = null;
            GlobalTopicId = null;
            UserCanSuggest = false;
            NotificationBadgeNumber = 0;
        }

        /// <summary>
        /// Puts back the bundled logos and colour. Downloaded logo files are not deleted; they are
        /// just no longer pointed to.
        /// </summary>
        public static void ResetTheme()
        {
            ColorLogoUrl = DefaultColorLogoUrl;
            WhiteLogoUrl = DefaultWhiteLogoUrl;
            MainAndroidColor = DefaultMainAndroidColor;
        }

        public static async Task UpdateBadgeNumber()
        {
            // Counts the unread notifications for the current user and global topic. UserId.Value
            // throws InvalidOperationException when no user is stored, and the exception is not
            // caught here.
            NotificationBadgeNumber = await Api.GetClient<ApiClientNotification>().GetUnreadNotificationsCount(UserId.Value, GlobalTopicId);
        }
        #endregion

        #region Nullable values
        // A missing key means null
        private static int? GetInt(string key) => Preferences.ContainsKey(key) ? Preferences.Get(key, 0) : (int?)null;

        /// <summary>
        /// Setting null removes the key, so a later GetInt returns null rather than 0. A stored 0
        /// is kept as 0 and stays distinct from "unset".
        /// </summary>
        private static void SetInt(string key, int? value)
        {
            if (value == null) Preferences.Remove(key);
            else Preferences.Set(key, value.Value);
        }

        /// <summary>
        /// The DateTime.MinValue fallback is never returned: the key's presence is checked first.
        /// </summary>
        private static DateTime? GetDate(string key) => Preferences.ContainsKey(key) ? Preferences.Get(key, DateTime.MinValue) : (DateTime?)null;

        private static void SetDate(string key, DateTime? value)
        {
            if (value == null) Preferences.Remove(key);
            else Preferences.Set(key, value.Value);
        }
        #endregion
    }
}
