/*
 * Smaller sqlite-net table with an auto-increment ID, some StaffTable-like columns and a
 * printer_type text column.
 */
using SQLite;

namespace miraVan.Models
{
    public class StaffTable_save
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }

        public string description { get; set; }
        public int SerialNumber { get; set; }

        public string FullName { get; set; }
        public string Address { get; set; }
        public string printer_type { get; set; }
    }
}
