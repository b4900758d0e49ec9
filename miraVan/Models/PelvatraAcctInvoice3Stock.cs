/*
 * sqlite-net table classes for inventory and sale lines kept on the device, each mapped to a table
 * named after its class. inventory_main is filled from the server by fetchinventory_helper.
 * pelvatra_acct_arrangement holds the sale lines that SalesUploader reads, posts and deletes.
 * Nearly all amounts and quantities are stored as strings, so callers convert them and the
 * database does no numeric checks.
 */
using System;
using SQLite;

namespace miraVan.Models
{
    /// <summary>
    /// Wide invoice or stock row keyed by an auto-increment sn. Every other column accepts null,
    /// the two dates included.
    /// </summary>
    public class PelvatraAcctInvoice3Stock
    {
        /// <summary>
        /// sn is long here, unlike the int keys elsewhere in this file, so ids beyond the int range
        /// still fit.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public long sn { get; set; }
        public string companyx { get; set; }
        public string companyxid { get; set; }
        public string companyxgroup { get; set; }
        public string costing { get; set; }
        public string expensenumber { get; set; }
        public string inventory { get; set; }
        public string forload { get; set; }
        public string mainsn2 { get; set; }
        public string mainsn { get; set; }
        public string withholding { get; set; }
        public string contactperson { get; set; }
        public string picturecode { get; set; }
        public string otherinvoicenumber { get; set; }
        public string incomedescription { get; set; }
        public string dmonth { get; set; }
        public string dyear { get; set; }
        public string incomeaccount { get; set; }
        public string account_type { get; set; }
        public string account_description { get; set; }
        public string account_no { get; set; }
        public string status { get; set; }
        public string last_item { get; set; }
        public string last_title { get; set; }
        public string last_dgroup { get; set; }
        public string clientcode { get; set; }
        public string expatriates { get; set; }
        public string nationality { get; set; }
        public string subfileno { get; set; }
        public string users { get; set; }
        public string title { get; set; }
        public string dgroup { get; set; }
        public string item { get; set; }
        /// <summary>
        /// Quantity, price, tax and total columns are strings. A value such as "2.50" is kept
        /// exactly as written, and sums must parse it first.
        /// </summary>
        public string unitqty { get; set; }
        public string description { get; set; }
        public string unitprice { get; set; }
        public string tax { get; set; }
        public string incometype { get; set; }
        public string groupname { get; set; }
        public string amount { get; set; }
        public string officer { get; set; }
        public string subtotal { get; set; }
        public string totalvat { get; set; }
        public string amountinwords { get; set; }
        public string invoicenote { get; set; }
        public string previousbalance { get; set; }
        public string invoiceno { get; set; }
        public string companyname { get; set; }
        public string companyaddress { get; set; }
        public string clientname { get; set; }
        public string clientaddress { get; set; }
        public string unittotal { get; set; }
        public string vat { get; set; }
        public string name { get; set; }
        public string type { get; set; }
        public string picture { get; set; }
        public string othernote { get; set; }
        public string tin { get; set; }
        public string bankinfo { get; set; }
        public string type2 { get; set; }
        /// <summary>
        /// ddate and expiry_date are nullable, so a row can be saved without a date; expiry is a
        /// separate text column.
        /// </summary>
        public DateTime? ddate { get; set; }
        public string description2 { get; set; }
        public string expense_number { get; set; }
        public string expense_amount { get; set; }
        public string total_qty { get; set; }
        public DateTime? expiry_date { get; set; }
        public string expiry { get; set; }
        public string totalpayable { get; set; }
        public string totalpaid { get; set; }
        public string balance { get; set; }
        public string internet { get; set; }
        public string barcode { get; set; }
    }

    /// <summary>
    /// Inventory item cached from the server. Its primary key is description2, not id or sn, which
    /// are plain columns, so saving an item with an existing description2 replaces that row.
    /// </summary>
    public class inventory_main
    {
        public int id { get; set; }
        public int sn { get; set; }
        public string description { get; set; }
        [PrimaryKey]
        public string description2 { get; set; }
        /// <summary>
        /// The column is spelled unityqty, so only a JSON property of that name, ignoring case,
        /// fills it during deserialization.
        /// </summary>
        public int unityqty { get; set; }
        public string officer { get; set; }
        public string barcode { get; set; }
        public string raw_type { get; set; }
        public string merge_code { get; set; }
        public string image_url { get; set; }
        public string image_updated_at { get; set; }
        /// <summary>
        /// sqlite-net stores this byte array as a blob next to the image_url and image_updated_at
        /// text columns.
        /// </summary>
        public byte[] image_bytes { get; set; }
    }

    /// <summary>
    /// Sale line waiting for upload. SalesUploader takes rows whose accounttype is "done", groups
    /// them by invoiceno, posts them and deletes them. account_type is a different column and plays
    /// no part in that filter.
    /// </summary>
    public class pelvatra_acct_arrangement
    {
        [PrimaryKey, AutoIncrement]
        public int sn { get; set; }
        public string companyx { get; set; }
        public string clientname { get; set; }
        public string users { get; set; }
        public string companyxid { get; set; }
        public string invoiceno { get; set; }
        /// <summary>
        /// Non-nullable, so an unset value is DateTime.MinValue, and SalesUploader uploads it as
        /// that date.
        /// </summary>
        public DateTime ddate { get; set; }
        public string unittotal { get; set; }
        public string unitqty { get; set; }
        public string totalpayable { get; set; }

        public string description { get; set; }
        public string description2 { get; set; }
        public string raw_name { get; set; }
        public string unitprice { get; set; }

        public string item { get; set; }
        public string customer_name { get; set; }
        public string account_type { get; set; }

        public string costprice { get; set; }
        public string price { get; set; }

        public string barcode { get; set; }
        public string accounttype { get; set; }
        public string expiryDate { get; set; }
        public string merge_code { get; set; }
    }

    /// <summary>
    /// Same columns as pelvatra_acct_arrangement minus description, raw_name, expiryDate and
    /// merge_code, in its own table.
    /// </summary>
    public class pelvatra_acct_arrangement2
    {
        [PrimaryKey, AutoIncrement]
        public int sn { get; set; }
        public string companyx { get; set; }
        public string clientname { get; set; }
        public string users { get; set; }
        public string companyxid { get; set; }
        public string invoiceno { get; set; }
        public DateTime ddate { get; set; }
        public string unittotal { get; set; }
        public string unitqty { get; set; }
        public string totalpayable { get; set; }

        public string description2 { get; set; }
        public string unitprice { get; set; }

        public string item { get; set; }
        public string customer_name { get; set; }
        public string account_type { get; set; }

        public string costprice { get; set; }
        public string price { get; set; }

        public string barcode { get; set; }
        public string accounttype { get; set; }
    }

    /// <summary>
    /// Same columns as pelvatra_acct_arrangement minus expiryDate and merge_code, kept in a
    /// separate table.
    /// </summary>
    public class pelvatra_acct_arrangement_save
    {
        [PrimaryKey, AutoIncrement]
        public int sn { get; set; }
        public string companyx { get; set; }
        public string clientname { get; set; }
        public string users { get; set; }
        public string companyxid { get; set; }
        public string invoiceno { get; set; }
        public DateTime ddate { get; set; }
        public string unittotal { get; set; }
        public string unitqty { get; set; }
        public string totalpayable { get; set; }

        public string description { get; set; }
        public string description2 { get; set; }
        public string raw_name { get; set; }
        public string unitprice { get; set; }

        public string item { get; set; }
        public string customer_name { get; set; }
        public string account_type { get; set; }

        public string costprice { get; set; }
        public string price { get; set; }

        public string barcode { get; set; }
        public string accounttype { get; set; }
    }
}
