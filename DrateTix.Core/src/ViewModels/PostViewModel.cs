namespace DrateTix.Core.ViewModels
{
    //Classe Post View Model

    #region Using
    using DrateTix.Core.Helpers;
    using DrateTix.DataAccess;
    using System.Threading.Tasks;
    #endregion

    /// <summary>
    /// Classe Post View Model
    /// </summary>
    public class PostViewModel
    {
        #region Metodos Publicos

        /// <summary>
        /// Update the user link fav status
        /// </summary>
        /// <param name="postId">The post identifier.</param>
        ///  <param name="favourite">The favourite.</param>
        public async Task UpdateUserPostFavStatus(int postId, bool favourite)
        {
            // Favourite true creates the bookmark and false deletes it; Settings.UserId must have
            // a value, or .Value throws.
            var bookmarkClient = Api.GetClient<ApiClientBookmark>();
            if (favourite)
            {
                await bookmarkClient.CreateBookmark(postId, Settings.UserId.Value);
            }
            else
            {
                await bookmarkClient.DeleteBookmark(postId, Settings.UserId.Value);
            }
        }

        #endregion
    }
}
