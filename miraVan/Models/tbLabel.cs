/*
 * sqlite-net label table with company id and colour. itemfullname is static, so it is shared
 * process-wide and is not a row value.
 */
using SQLite;


namespace miraVan.Models
{
    public class tbLabel
    {
        [PrimaryKey, AutoIncrement]
        public int id { get; set; }
        public string companyId { get; set; }


        public string tagLabel { get; set; }
        public string tagColor { get; set; }

        public static string itemfullname { get; set; }



    }
}
