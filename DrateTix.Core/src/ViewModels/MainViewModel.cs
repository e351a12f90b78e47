namespace DrateTix.ViewModels
{
    // Main View Model: where the application opens and the platform set up

    #region Using
    using System;
    using System.Collections.Generic;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;

    using DrateTix.Core.Helpers;
    using DrateTix.Core.Utils;
    using DrateTix.DataAccess;
    using KBSuite.ApiMobileDTO;
    #endregion

    public class MainViewModel
    {
        public enum eApplicationLaunchState
        {
            NO_PLATFORM_URL,
            NO_PLATFORM_ACCESS,
            CONNECTED_MODE_NOT_UPGRADABLE,
            CONNECTED_MODE_UPGRADABLE
        }

        /// <summary>
        /// Gets the launch state: no platform address stored, platform not answering, no valid
        /// connected user, or connected. Without a connection the platform is not asked: a stored
        /// user opens the app on its cache. Runs without the UI (the widget calls it too).
        /// </summary>
        public static async Task<eApplicationLaunchState> GetApplciationLaunchState(bool isAndroid)
        {
            if (string.IsNullOrWhiteSpace(Settings.KBPlatformUrl))
                return eApplicationLaunchState.NO_PLATFORM_URL;

            if (!ConnectivityTest.CheckConnection())
                return Settings.UserId == null || Settings.UserConnectionDateTime == null ? eApplicationLaunchState.CONNECTED_MODE_NOT_UPGRADABLE : eApplicationLaunchState.CONNECTED_MODE_UPGRADABLE;

            try
            {
                WebsiteInfos websiteInfos = await Api.GetClient<ApiClientMain>().GetKBPlatformInfos(null, null);
                if (websiteInfos == null || !websiteInfos.IsMobileAppActive)
                    return eApplicationLaunchState.NO_PLATFORM_ACCESS;

                if (Settings.UserId == null || Settings.UserConnectionDateTime == null)
                    return eApplicationLaunchState.CONNECTED_MODE_NOT_UPGRADABLE;

                bool userIsValid = await Api.GetClient<ApiClientUser>().VerifyUser(Settings.UserId.Value, Settings.UserConnectionDateTime.Value, isAndroid, Settings.GlobalTopicId);
                return userIsValid ? eApplicationLaunchState.CONNECTED_MODE_UPGRADABLE : eApplicationLaunchState.CONNECTED_MODE_NOT_UPGRADABLE;
            }
            catch (Exception)
            {
                return eApplicationLaunchState.NO_PLATFORM_ACCESS;
            }
        }

        /// <summary>
        /// Turns the typed address into the platform address: no spaces, a scheme, no trailing
        /// slash. A trailing externalconnect marker is kept for the caller to strip.
        /// </summary>
        public string ModifyConnectionURL(string url)
        {
            url = (url ?? "").Replace(" ", "").TrimEnd('/');

            if (!url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) && !url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                url = "https://" + url;

            return url;
        }

        /// <summary>
        /// Gets the platform infos; with setSettings the platform's settings are stored.
        /// HasSSO is left to the caller.
        /// </summary>
        public async Task<WebsiteInfos> GetAndSetWebsitePlatformInfos(int? userId = null, bool setSettings = false)
        {
            WebsiteInfos websiteInfos = await Api.GetClient<ApiClientMain>().GetKBPlatformInfos(userId, Settings.GlobalTopicId);

            if (websiteInfos != null && setSettings)
            {
                Settings.PlatformName = websiteInfos.Name;
                Settings.KBPlatformVersionNumber = websiteInfos.VersionNumber;
                Settings.IsStarter = websiteInfos.IsStarter;
                Settings.IsKBSuite = websiteInfos.IsKBSuite;
                Settings.HasIPFiltering = websiteInfos.HasIPFiltering;
                Settings.PostShareState = Enum.TryParse(websiteInfos.PostShareState, out ePostShare postShare) ? postShare : ePostShare.URL;
                Settings.SSOUrl = websiteInfos.SSOUrl;
                Settings.IntermediateLoginPage = websiteInfos.IntermediateLoginPage;
                if (websiteInfos.GlobalTopicId != null)
                    Settings.GlobalTopicId = websiteInfos.GlobalTopicId;
            }

            return websiteInfos;
        }

        /// <summary>
        /// Stores the platform version number; with no infos given they are fetched, for the
        /// connected user when withUser.
        /// </summary>
        public static async Task ReinitPlatformVersion(WebsiteInfos websiteInfos, bool withUser = false)
        {
            if (websiteInfos == null)
                websiteInfos = await Api.GetClient<ApiClientMain>().GetKBPlatformInfos(withUser ? Settings.UserId : null, Settings.GlobalTopicId);

            if (websiteInfos != null)
                Settings.KBPlatformVersionNumber = websiteInfos.VersionNumber;
        }

        /// <summary>
        /// Keeps a global topic that the user may still use, else takes the user's current one.
        /// </summary>
        public async Task CheckAndSetGlobalTopicAsync()
        {
            if (Settings.UserId == null)
                return;

            var globalTopicClient = Api.GetClient<ApiClientGlobalTopic>();
            if (Settings.GlobalTopicId == null || !await globalTopicClient.DoesGlobalTopicExistOrIsStillAccessible(Settings.UserId.Value, Settings.GlobalTopicId.Value))
                Settings.GlobalTopicId = await globalTopicClient.GetCurrentTopicForUser(Settings.UserId.Value);
        }

        /// <summary>
        /// Gets the user's global topics; with checkGlobalTopic the stored one is checked first,
        /// so that it is one of the list.
        /// </summary>
        public async Task<List<GlobalTopicResume>> GetUserGlobalTopicList(bool checkGlobalTopic)
        {
            if (checkGlobalTopic)
                await CheckAndSetGlobalTopicAsync();

            return await Api.GetClient<ApiClientGlobalTopic>().LoadUserGlobalTopics(Settings.UserId.Value, Settings.LanguageId);
        }

        public bool VerifyEmail(string email)
        {
            if (string.IsNullOrWhiteSpace(email))
                return false;

            return Regex.IsMatch(email.Trim(), @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }
    }
}
