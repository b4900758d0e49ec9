/*
 * Static string properties, so one shared set of customer fields exists per process. Every value,
 * running_balance included, is text and starts null.
 */
namespace miraVan.Classes
{
    public class new_customer_class
    {
        public static string customer_id { get; set; }

        public static string customer_name { get; set; }

        public static string customer_email { get; set; }

        public static string mobile_number { get; set; }
        public static string address { get; set; }
        public static string note { get; set; }
        public static string running_balance { get; set; }
    }
}
