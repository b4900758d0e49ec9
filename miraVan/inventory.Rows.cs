
/*
 * Declares plain data types nested in the inventory page, each holding only string properties with
 * no logic, so any parsing, validation or conversion happens wherever these objects are filled or
 * read.
 */
using Rg.Plugins.Popup.Services;
using System.Net.NetworkInformation;
using Newtonsoft.Json;
using Xamarin.Forms;
using System.Net.Http;
using System.Net.Http.Headers;
using Xamarin.Essentials;
using SQLite;


using miraVan;


namespace miraVan
{
    public partial class inventory : ContentPage
    {
      

        /// <summary>
        /// Carries a single description text and nothing else.
        /// </summary>
        public class category
        {
            public string _description { get; set; }
           
        }

        

        public class SaleItem
        {
            public string _sn { get; set; }
            public string _description2 { get; set; }

            public string _category { get; set; }
            /// <summary>
            /// Cost and price are strings, so they must be parsed to a number before any arithmetic
            /// or comparison; otherwise "10" sorts before "9".
            /// </summary>
            public string _costprice { get; set; }
            public string _barcode { get; set; }
            public string _price { get; set; }
        }

        public class maindescription
        {
            public string _description2 { get; set; }
            public string _description { get; set; }
            /// <summary>
            /// This price is named _sellingprice, where SaleItem names its price _price.
            /// </summary>
            public string _sellingprice { get; set; }
            public string _barcode { get; set; }
            public string _costprice { get; set; }
        }
    }
}
