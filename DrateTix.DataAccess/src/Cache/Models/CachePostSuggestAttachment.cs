/*
 * Stores one file name and its raw bytes as a row of the "CachePostSuggestAttachment" table, with
 * a SQLite-assigned Id.
 */
using SQLite;

namespace DrateTix.DataAccess.Cache.Models
{
    [Table("CachePostSuggestAttachment")]
    public class CachePostSuggestAttachment
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string FileName { get; set; }
        public byte[] Content { get; set; }
    }
}
