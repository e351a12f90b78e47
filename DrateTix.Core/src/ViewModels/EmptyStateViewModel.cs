/*
 * Maps an empty-state kind to the localized title and description shown for it. GetInfosEmptyState
 * picks both strings from Texts in a single switch and returns them together as a tuple. The
 * strings are read at the moment of the call.
 */
namespace DrateTix.Core.ViewModels
{
    //Empty State View Model

    #region Using
    using DrateTix.Core.Translations;
    #endregion

    /// <summary>
    /// Class empty state view model
    /// </summary>
    public static class EmptyStateViewModel
    {
        /// <summary>
        /// Gets infos empty state.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns></returns>
        public static (string title, string description) GetInfosEmptyState(eTypeEmptyState type)
        {
            // Both values start empty, but every branch, default included, overwrites them, so the
            // empty initial strings are never returned as they are.
            var title = "";
            var description = "";

            switch (type)
            {
                // Error gives the same pair as the default branch, so an explicit error and an
                // unlisted kind look identical to the user.
                case eTypeEmptyState.Error:
                    title = Texts.Error;
                    description = Texts.ErrorDescription;
                    break;
                case eTypeEmptyState.NoPostListFound:
                    title = Texts.NoPostListFound;
                    description = Texts.NoPostListFoundDescription;
                    break;
                // All the "no posts" variants share the NoPostListFound title and differ only in
                // the description. The heading stays the same whether the empty list came from a
                // category, tag, search or thematic filter.
                case eTypeEmptyState.NoPostListFoundForThisCatebory:
                    title = Texts.NoPostListFound;
                    description = Texts.NoPostListFoundForThisCategoryDescription;
                    break;
                case eTypeEmptyState.NoPostListFoundForThisTag:
                    title = Texts.NoPostListFound;
                    description = Texts.NoPostListFoundForThisTagDescription;
                    break;
                case eTypeEmptyState.NoPostListFoundForThisSearch:
                    title = Texts.NoPostListFound;
                    description = Texts.NoPostListFoundForThisSearchDescription;
                    break;
                case eTypeEmptyState.NoPostListFoundForThisThematic:
                    title = Texts.NoPostListFound;
                    description = Texts.NoPostListFoundForThisThematicDescription;
                    break;
                // Bookmarks, alerts, categories, tags, subscriptions, searches and themes each
                // have their own title and description pair, unlike the post-list variants above.
                case eTypeEmptyState.NoBookmarksFound:
                    title = Texts.NoBookmarkFound;
                    description = Texts.NoBookmarkFoundDescription;
                    break;
                case eTypeEmptyState.NoAlertPostListFound:
                    title = Texts.NoAlertPostListFound;
                    description = Texts.NoAlertPostListFoundDescription;
                    break;
                case eTypeEmptyState.NoCategoryFound:
                    title = Texts.NoCategoryFound;
                    description = Texts.NoCategoryFoundDescription;
                    break;
                case eTypeEmptyState.NoTagFound:
                    title = Texts.NoTagFound;
                    description = Texts.NoTagFoundDescription;
                    break;
                // The no-connection pair is chosen here only when a caller passes this kind.
                case eTypeEmptyState.NoInternetConnection:
                    title = Texts.NoInternet;
                    description = Texts.NoInternetDescription;
                    break;
                case eTypeEmptyState.NoSubscriptionFound:
                    title = Texts.NoSubscriptionFound;
                    description = Texts.NoSubscriptionFoundDescription;
                    break;
                case eTypeEmptyState.NoSearchFound:
                    title = Texts.NoSearchFound;
                    description = Texts.NoSearchFoundDescription;
                    break;
                case eTypeEmptyState.NoThemeFound:
                    title = Texts.NoThemeFound;
                    description = Texts.NoThemeFoundDescription;
                    break;
                // Any value with no case here falls back to the generic error pair, the same as
                // eTypeEmptyState.Error. An integer cast to the enum that matches no member is one
                // example.
                default:
                    title = Texts.Error;
                    description = Texts.ErrorDescription;
                    break;
            }

            // Returned as a named tuple so callers can deconstruct it. For example, NoTagFound
            // yields (Texts.NoTagFound, Texts.NoTagFoundDescription).
            return (title, description);
        }
    }
}
