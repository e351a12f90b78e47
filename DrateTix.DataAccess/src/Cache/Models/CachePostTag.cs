/*
 * Maps a tag of a post, with its category id and label and a main flag, to a row of the SQLite
 * "PostTag" table.
 */
using SQLite;

namespace DrateTix.DataAccess.Cache.Models
{
    [Table("PostTag")]
    public class CachePostTag
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public int TagId { get; set; }
        public int CategoryId { get; set; }
        public string CategoryLabel { get; set; }
        public bool IsMain { get; set; }
        public string Label { get; set; }
        public int CachePostId { get; set; }
    }
}
