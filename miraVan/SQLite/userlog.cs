/*
 * Holds one string in a static property, shared by every caller in the process.
 */
using SQLite;

namespace miraVan.SQLite
{
    public class userlog
    {
		public static string pass_usercredential { get;set; }
    }
}
