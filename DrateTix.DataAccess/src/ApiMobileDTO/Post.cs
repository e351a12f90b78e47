/*
 * Post data objects. Post is one full post: its content sits in PostDatas, and its links, tags and
 * subscriptions hang off it. PostList is one page of a list, made of lighter PostListItem rows.
 * PostTag, PostLink and PostSubData are the small records that both kinds of post refer to.
 */
using System;
using System.Collections.Generic;

namespace KBSuite.ApiMobileDTO
{
    public class Post
    {
        /// <summary>
        /// Holds the post's content and dates; the other properties of Post hold what surrounds it.
        /// </summary>
        public PostDatas Datas { get; set; }
        public bool IsBookmarked { get; set; }
        public string Url { get; set; }
        public List<PostLink> Sources { get; set; }
        public List<PostLink> Attachments { get; set; }
        public List<PostTag> Tags { get; set; }
        public List<PostSubData> Subscriptions { get; set; }
        public List<string> Hashtags { get; set; }
    }

    public class PostDatas
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string HeaderImage { get; set; }
        public string HeaderText { get; set; }
        public string RawHeaderText { get; set; }
        public bool OnTop { get; set; }
        public DateTime PublicDate { get; set; }
        public DateTime VersionDate { get; set; }
        /// <summary>
        /// Nullable, unlike PublicDate and VersionDate: a post may have no release, bookmark or
        /// notification date.
        /// </summary>
        public DateTime? ReleaseDate { get; set; }
        public DateTime? BookmarkDate { get; set; }
        public DateTime? NotificationDate { get; set; }
        public string Text { get; set; }
        public string Title { get; set; }
    }

    /// <summary>
    /// One page of results. Api sets up each client with 10 items per page, and a list screen takes
    /// a page with fewer items than that as the last one.
    /// </summary>
    public class PostList
    {
        public int PageIndex { get; set; }
        public int ResultsByPage { get; set; }
        public int ResultsCount { get; set; }
        public List<PostListItem> Items { get; set; }
        /// <summary>
        /// Set for lists that come from a subscription, with Label and UserHomeThematicId filled
        /// for the other kinds of list.
        /// </summary>
        public SubscriptionResume Subscription { get; set; }
        public string Label { get; set; }
        public int? UserHomeThematicId { get; set; }
    }

    public class PostListItem
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string HeaderImage { get; set; }
        public string HeaderTextOrSummary { get; set; }
        public string RawHeaderTextOrSummary { get; set; }
        public bool OnTop { get; set; }
        public DateTime PublicDate { get; set; }
        /// <summary>
        /// A date separate from PublicDate, kept so the list's order can differ from the date of
        /// publication.
        /// </summary>
        public DateTime SortDate { get; set; }
        public DateTime VersionDate { get; set; }
        public string Title { get; set; }
        public bool IsBookmarked { get; set; }
        public string Url { get; set; }
        public string SourceName { get; set; }
        public string SourceUrl { get; set; }
        public List<PostSubData> Subscriptions { get; set; }
        /// <summary>
        /// Only an id and a label per tag, unlike Post.Tags, whose PostTag also carries the
        /// category and the main-tag flag.
        /// </summary>
        public List<PostSubData> Tags { get; set; }
    }

    public class PostTag
    {
        public int Id { get; set; }
        public int CategoryId { get; set; }
        public string CategoryLabel { get; set; }
        public bool IsMain { get; set; }
        public string Label { get; set; }
    }

    public class PostLink
    {
        public string Label { get; set; }
        public string Url { get; set; }
    }

    public class PostSubData
    {
        public int Id { get; set; }
        public string Label { get; set; }
    }

    /// <summary>
    /// Has no members.
    /// </summary>
    public class PostInfo
    {
    }
}
