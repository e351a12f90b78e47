/*
 * Stores a label as a row of the SQLite "PostSubscription" table, tied to a post only by a plain
 * integer.
 */
using SQLite;

namespace DrateTix.DataAccess.Cache.Models
{
    [Table("PostSubscription")]
    public class CachePostSubscription
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string Label { get; set; }
        public int CachePostId { get; set; }
    }
}
