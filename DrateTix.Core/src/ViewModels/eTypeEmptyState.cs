/*
 * Lists the empty-state cases that screens can show. The values carry no data of their own and are
 * numbered from 0 in the order written, with NONE first, so inserting a member renumbers every
 * member after it.
 */
namespace DrateTix.Core.ViewModels
{
    /// <summary>
    /// Empty state types: the texts come from EmptyStateViewModel, the images from the screens
    /// </summary>
    public enum eTypeEmptyState
    {
        /// <summary>
        /// The default value of any field of this type, as it is numbered 0.
        /// </summary>
        NONE,
        Error,
        NoPostListFound,
        NoPostListFoundForThisCatebory,
        NoPostListFoundForThisTag,
        NoPostListFoundForThisSearch,
        NoPostListFoundForThisThematic,
        NoBookmarksFound,
        NoAlertPostListFound,
        NoCategoryFound,
        NoTagFound,
        NoInternetConnection,
        NoSubscriptionFound,
        NoSearchFound,
        NoThemeFound,
        BOOKMARKS,
        POSTS,
        NO_SUBSCRIPTIONS,
        SUB_MSG,
        NEWS,
        FAV,
        WAITING_PASSWORD,
        WELCOME,
        SEE_MORE,
        CATEGORIES,
        OTHER_USER_POST,
        DEFAULT,
        SERVER_ERROR,
        NO_POSTS,
        NoInternetWithNoData,
        FavoriteEmpty,
        HomepageEmpty,
        NOTOPIC,
        OneErrorOccurWithQuestion,
        OneErrorOccurWithNoQuestion,
        NotValidEmail,
        NOT_LIST_PROPOSED,
        NotificationEmpty,
        InvalidCode,
        NoTopicValidated
    }
}
