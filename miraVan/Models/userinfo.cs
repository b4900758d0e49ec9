/*
 * sqlite-net table of user accounts keyed by an auto-increment id. Every other column is free
 * text, and username has no uniqueness rule.
 */
using SQLite;
using Xamarin.Forms;
using miraVan.SQLite;

namespace miraVan.Models
{
    public class userinfo
    {
        [PrimaryKey, AutoIncrement]
        public int id { get; set; }
        public string companyid { get; set; }
        public string username { get; set; }
        public string password { get; set; }
        public string email { get; set; }
        public string companyx { get; set; }
    }
}
