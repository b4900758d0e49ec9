/*
 * Static string properties hold one shared set of login, invoice and payment values for the whole
 * process.
 */
namespace miraVan
{
    public class UserInfo_Class
    {
        public static string companyxid { get; set; }
        public static string username { get; set; }
        public static string password { get; set; }
        public static string invoiceno { get; set; }
        /// <summary>
        /// Payment amounts are stored as strings, so callers must parse them before doing
        /// arithmetic.
        /// </summary>
        public static string total_paid { get; set; }
        public static string totalpayable { get; set; }
    }
}
