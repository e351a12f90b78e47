/*
 * Enums read by the mobile API's data objects: PostSuggest.Type, UrlDatas.Type, MenuItem.Type and
 * SubscriptionResume.Type.
 */
namespace KBSuite.ApiMobileDTO
{
    public enum PostSuggestType
    {
        Upload,
        BackOffice,
        Suggest
    }

    /// <summary>
    /// Utility builds UrlDatas itself with Post for a widget's postId extra and with
    /// SubscribedNotification for a push notification; other values come from IdentifyUrl.
    /// </summary>
    public enum eUrlType
    {
        Undefined,
        Unknown,
        Post,
        Newsletter,
        SubscribedNotification,
        MenuHome,
        MenuArchive,
        Search,
        Hashtag
    }

    public enum eMenuItemType
    {
        Tag,
        TagDirect,
        Archive,
        Home,
        Page,
        PostList,
        LastNews,
        ExpertAdvices,
        Search,
        Category
    }

    public enum eSubscriptionType
    {
        Search
    }
}
