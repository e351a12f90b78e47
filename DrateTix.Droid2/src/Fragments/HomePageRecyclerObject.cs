/*
 * Holds the home page's two post lists and their labels, which HomPageMainRecyclerAdapter turns
 * into rows.
 */
using DrateTix.Droid2.Utils;
using KBSuite.ApiMobileDTO;
using System.Collections.Generic;

namespace DrateTix.Droid2.Fragments
{
    public class HomePageRecyclerObject : RecyclerObject
    {
        public string MainPostListLabel { get; set; }
        public List<PostListItem> MainPostList { get; set; }
        public string SliderPostListLabel { get; set; }
        public List<PostListItem> SliderPostList { get; set; }

        /// <summary>
        /// Starts with empty labels and lists, so a new instance has no null lists for the
        /// adapter's Count checks.
        /// </summary>
        public HomePageRecyclerObject()
        {
            MainPostListLabel = "";
            MainPostList = new List<PostListItem>();
            SliderPostListLabel = "";
            SliderPostList = new List<PostListItem>();
        }
    }
}
