/*
 * Holds what the hashtag fragment and its adapter share: the hashtag and the growing post list,
 * whose Items start empty so that pages can be appended.
 */
using KBSuite.ApiMobileDTO;
using DrateTix.Droid2.Utils;
using System.Collections.Generic;

namespace DrateTix.Droid2.Fragments
{
    public class HashtagResultObject : RecyclerObject
    {
        public PostList PostListObject { get; set; }
        public string Hashtag { get; set; }

        public HashtagResultObject(string hashtag)
        {
            PostListObject = new PostList { Items = new List<PostListItem>() };
            Hashtag = hashtag;
        }
    }
}
