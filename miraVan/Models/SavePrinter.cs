/*
 * sqlite-net table holding printer names under an auto-increment id.
 */
using SQLite;

namespace miraVan.Models
{
    public class SavePrinter
    {
        [PrimaryKey, AutoIncrement]
        public int id { get; set; }
        public string PrinterName { get; set; }

    }
}
