/*
 * sqlite-net table of printer settings (name, paper type, paper description) keyed by an
 * auto-increment ID.
 */
using SQLite;

namespace miraVan.Models
{
    public class PrinterTable
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }

        public string printername { get; set; }
        public string papertype { get; set; }
        public string paperdescription { get; set; }
    }
}
