/*
 * Describes the platform as the app sees it. GetApplciationLaunchState reports NO_PLATFORM_ACCESS
 * when IsMobileAppActive is false. GetAndSetWebsitePlatformInfos stores most of these values in
 * Settings; PostShareState is parsed case-sensitively, so a name that is not an ePostShare member
 * is stored as URL. HasSSO is left to the caller.
 */
namespace KBSuite.ApiMobileDTO
{
    public class WebsiteInfos
    {
        public string Name { get; set; }
        public string VersionNumber { get; set; }
        public bool IsMobileAppActive { get; set; }
        public bool IsStarter { get; set; }
        public bool IsKBSuite { get; set; }
        public bool HasIPFiltering { get; set; }
        public bool CanCreateNewUser { get; set; }
        /// <summary>
        /// Name of a Core ePostShare value, e.g. "URL", "Source", "Disabled" or "NotVisible".
        /// </summary>
        public string PostShareState { get; set; }
        public bool HasSSO { get; set; }
        public string SSOUrl { get; set; }
        public bool IntermediateLoginPage { get; set; }
        /// <summary>
        /// Null keeps the Settings.GlobalTopicId already stored.
        /// </summary>
        public int? GlobalTopicId { get; set; }
        public ThemeInfos Theme { get; set; }
    }

    /// <summary>
    /// SetThemeAsync applies this theme. A blank MainColor keeps the stored colour. The logo urls
    /// are resolved against Settings.KBPlatformUrl, so they may be relative, and are downloaded to
    /// local files.
    /// </summary>
    public class ThemeInfos
    {
        /// <summary>
        /// "#rrggbb"
        /// </summary>
        public string MainColor { get; set; }
        public string ColorLogoUrl { get; set; }
        public string WhiteLogoUrl { get; set; }
    }
}
