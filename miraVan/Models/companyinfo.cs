/*
 * sqlite-net table of company records keyed by an auto-increment ID. companyxid and status are
 * free text with no uniqueness or value checks.
 */
using SQLite;
using Xamarin.Forms;
using miraVan.SQLite;

namespace miraVan.Models
{
    public class companyinfo
    {

        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }

        public string companyx { get; set; }
        public string companyxid { get; set; }
        public string email { get; set; }
        public string telephone { get; set; }
        public string address { get; set; }
        public string status { get; set; }
    }
}
