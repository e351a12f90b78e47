/*
 * Maps a labelled URL, with a flag for whether it is a source, to a row of the SQLite "PostLink"
 * table.
 */
using SQLite;

namespace DrateTix.DataAccess.Cache.Models
{
    [Table("PostLink")]
    public class CachePostLink
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string Label { get; set; }
        public string Url { get; set; }
        public bool IsSource { get; set; }
        /// <summary>
        /// Plain integer column; no constraint checks that the post it names exists.
        /// </summary>
        public int CachePostId { get; set; }
    }
}
