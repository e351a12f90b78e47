namespace DrateTix.Core.ViewModels
{
    /// <summary>
    /// The post lists that PostListViewModel.GetPostList loads
    /// </summary>
    public enum ePostListFilter
    {
        HomeMain,
        HomeSlider,
        Tag,
        Category,
        Notification,
        Search,
        Hashtag,
        MenuItem
    }
}
