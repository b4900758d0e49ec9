/*
 * Process-wide static strings companyxid, keyname and moudle, shared by every caller.
 */
namespace miraVan.Classes
{
   public class update_company_info
    {
        public static string companyxid { get; set; }

        public static string keyname { get; set; }

        public static string moudle { get; set; }
    }
}
