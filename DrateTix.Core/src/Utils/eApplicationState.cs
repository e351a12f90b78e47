namespace DrateTix.Core.Utils
{
    /// <summary>
    /// What started the application, as set by AppState
    /// </summary>
    public enum eApplicationState
    {
        Normal,
        Notification,
        UniversalLink,
        GarbIt,
        ShareFile,
        Subscription
    }
}
