/*
 * Holds the bookmarks list state shared by the fragment and the adapter, starting with an empty
 * post list and LastPage false so that paging can begin.
 */
using System.Collections.Generic;
using DrateTix.Droid2.Utils;
using KBSuite.ApiMobileDTO;

namespace DrateTix.Droid2.Fragments
{
    public class BookmarksRecyclerObject : RecyclerObject
    {
        public List<PostListItem> PostList { get; set; }

        public BookmarksRecyclerObject()
        {
            PostList = new List<PostListItem>();
            LastPage = false;
        }
    }

}
