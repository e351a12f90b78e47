/*
 * Maps a post to rows of the local SQLite "Post" table; each public property is one column, and
 * the nullable dates may stay empty.
 */
using SQLite;
using System;

namespace DrateTix.DataAccess.Cache.Models
{
    [Table("Post")]
    public class CachePost
    {
        /// <summary>
        /// SQLite assigns Id on insert; PostId is a plain column, so the table itself does not keep
        /// it unique.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public int PostId { get; set; }
        public string Code { get; set; }
        public string HeaderImage { get; set; }
        public string HeaderText { get; set; }
        public bool OnTop { get; set; }
        public DateTime PublicDate { get; set; }
        public DateTime? ReleaseDate { get; set; }
        public string Text { get; set; }
        public string Title { get; set; }
        public DateTime VersionDate { get; set; }
        public string Url { get; set; }
        public bool IsBookmarked { get; set; }
        public bool IsNotification { get; set; }
        public bool IsHome { get; set; }
        public DateTime? NotificationDate { get; set; }
        public DateTime? BookmarkDate { get; set; }


        public string HeaderImageStream { get; set; }

    }
}
