using DrateTix.Core.ViewModels;

namespace DrateTix.Droid2.Utils
{
    /// <summary>
    /// Recycler object, used to include and manage Empty States into Recyclers
    /// </summary>
    public class RecyclerObject
    {
        /// <summary>
        /// True once the last page has loaded, so no further page is requested.
        /// </summary>
        public bool LastPage { get; set; }
        public bool NoResult { get; set; }

        //The type of the empty state if concerned
        public eTypeEmptyState EmptyStateType { get; set; }      
    }

}
