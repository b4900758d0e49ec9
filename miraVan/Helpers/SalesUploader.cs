/*
 * Uploads locally stored sale lines to the server one invoice at a time, and removes each invoice
 * from the device once all its lines and its sales record have been posted. StartUpload runs the
 * work on a background task and reports the outcome through UploadCompleted. UploadAllInvoices
 * picks invoices marked "done", posts each line, then calls InsertToSalesTable and DeleteInvoice.
 * Lines pass through the shared save_table properties, which InsertToSalesTable reads afterwards,
 * so it has to run after that invoice's line loop.
 */
using System;
using System.Linq;
using System.Text;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using miraVan.Classes;
using miraVan.Models;
using Xamarin.Forms;

namespace miraVan.Helpers
{
    public static class SalesUploader
    {
        /// <summary>
        /// Makes a second StartUpload return at once while a run is active. It is cleared in the
        /// finally block, so a failed run does not block later ones.
        /// </summary>
        private static bool _isUploading = false;
        /// <summary>
        /// This is an expression-bodied property, so each use asks DependencyService for the
        /// connection again instead of keeping one.
        /// </summary>
        private static global::SQLite.SQLiteConnection _db => DependencyService.Get<miraVan.SQLite.iSQLite>().GetConnection();

        /// <summary>
        /// Raised from the background task, so handlers run off the UI thread. The argument is a
        /// message meant for the user.
        /// </summary>
        public static event Action<string> UploadCompleted;

        public static void StartUpload()
        {
            if (_isUploading) return;
            _isUploading = true;

            // Start upload in background
            Task.Run(async () =>
            {
                try
                {
                    await UploadAllInvoices();
                    // When there are no invoices, UploadAllInvoices has already raised "No
                    // invoices found to upload." and returned normally, so this message follows
                    // it.
                    UploadCompleted?.Invoke("All invoices uploaded successfully!");
                }
                catch (Exception ex)
                {
                    // A non-success response or any exception ends the whole run here, and the
                    // remaining invoices wait for the next call.
                    UploadCompleted?.Invoke($"Upload failed: {ex.Message}");
                }
                finally
                {
                    _isUploading = false;
                }
            });
        }

        /// <summary>
        /// Works through invoices until the count taken at the start reaches zero or no invoice
        /// number remains. Example: rows for invoice A with 3 lines and B with 2 lines give a count
        /// of 2. The first pass posts A's 3 lines and one sales record, deletes A and drops the
        /// count to 1. The second pass does the same for B and stops at 0.
        /// </summary>
        private static async Task UploadAllInvoices()
        {
            // Get count of all available invoices
            int uniqueInvoiceCount = _db.Table<pelvatra_acct_arrangement>()
                .Where(x => x.accounttype == "done")
                .Select(x => x.invoiceno)
                .Distinct()
                .Count();

            if (uniqueInvoiceCount == 0)
            {
                UploadCompleted?.Invoke("No invoices found to upload.");
                return;
            }

            do
            {
                // Get next invoice number
                string selectedInvoiceNo = _db.Table<pelvatra_acct_arrangement>()
                    .Where(x => x.invoiceno != null && x.accounttype == "done")
                    .Select(x => x.invoiceno)
                    .FirstOrDefault();

                // Stops when only rows with no invoice number are left, because the query above
                // skips nulls. An empty-string invoice number also stops the loop here.
                if (string.IsNullOrEmpty(selectedInvoiceNo)) break;

                // Get all records for this invoice
                var invoiceLines = _db.Table<pelvatra_acct_arrangement>()
                    .Where(item => item.invoiceno == selectedInvoiceNo && item.accounttype == "done")
                    .ToList();

                if (invoiceLines.Any())
                {
                    foreach (var item in invoiceLines)
                    {
                        // Copies the line into the shared save_table properties; the JSON below is
                        // built from those values, not from item.
                        save_table.unitprice = item.unitprice;
                        save_table.unitqty = item.unitqty;
                        save_table.unittotal = item.unittotal;
                        save_table.totalpayable = item.totalpayable;
                        save_table.description2 = item.description2;
                        // ddate is a non-null DateTime on this model and is sent as text with a
                        // four-digit year, month and day joined by dashes.
                        save_table.ddate = item.ddate.ToString("yyyy-MM-dd");
                        save_table.invoiceno = item.invoiceno;
                        save_table.companyxid = item.companyxid;
                        save_table.users = UserInfo_Class.username;
                        // Every line gets the same client name from Salesinfo_class, not the
                        // line's own clientname column.
                        save_table.clientname = string.IsNullOrEmpty(Salesinfo_class._customername) ? "General Customer" : Salesinfo_class._customername;
                        save_table.companyx = item.companyx;

                        // Convert to model
                        var model = new
                        {
                            ls = new
                            {
                                save_table.unitprice,
                                save_table.unitqty,
                                save_table.unittotal,
                                total_payable = save_table.totalpayable,
                                save_table.description2,
                                save_table.ddate,
                                save_table.invoiceno,
                                save_table.companyxid,
                                save_table.users,
                                save_table.clientname,
                                save_table.companyx
                            }
                        };

                        // Upload to server
                        var json = JsonConvert.SerializeObject(model);
                        // The body is an object with one property, ls, that holds the line's
                        // fields. totalpayable is renamed total_payable there; the other names
                        // follow save_table.
                        var content = new StringContent(json, Encoding.UTF8, "application/json");
                        var client = new HttpClient();
                        var url = CompanyInfoClass.ServerUrl("https://www.salesapi.example/salesinsert2022.asmx/Addsales");
                        // Each line is one POST with its own HttpClient. A non-success status
                        // throws below and stops the whole upload.
                        var response = await client.PostAsync(url, content);

                        if (!response.IsSuccessStatusCode)
                        {
                            throw new Exception($"Failed to upload invoice {selectedInvoiceNo}: {response.ReasonPhrase}");
                        }
                    }

                    // Insert to sales table once, then delete the uploaded invoice
                    await InsertToSalesTable(invoiceLines.Last());
                    // Reached only after every line and the sales record were posted. A failure
                    // before this point leaves the invoice's rows stored, and the next run sends
                    // them again.
                    DeleteInvoice(selectedInvoiceNo);
                    // Counts down by one invoice per pass, matching the distinct count taken
                    // before the loop.
                    uniqueInvoiceCount--;
                }
            } while (uniqueInvoiceCount > 0);
        }

        /// <summary>
        /// Removes only this invoice's rows marked "done"; rows of the same invoice with another
        /// accounttype stay.
        /// </summary>
        private static void DeleteInvoice(string invoiceNo)
        {
            _db.Table<pelvatra_acct_arrangement>()
                .Where(x => x.invoiceno == invoiceNo && x.accounttype == "done")
                .Delete();
        }

        /// <summary>
        /// Posts one summary record using the save_table values left by the last line posted in
        /// UploadAllInvoices. It therefore has to be called right after that invoice's line loop.
        /// </summary>
        private static async Task InsertToSalesTable(pelvatra_acct_arrangement item)
        {
            var model = new
            {
                ls = new
                {
                    save_table.invoiceno,
                    save_table.users,
                    save_table.companyxid,
                    save_table.totalpayable
                }
            };

            var json = JsonConvert.SerializeObject(model);
            var content = new StringContent(json, Encoding.UTF8, "application/json");
            var client = new HttpClient();
            var url = CompanyInfoClass.ServerUrl("https://www.salesapi.example/insertsales.asmx/Insertsales");
            var response = await client.PostAsync(url, content);

            if (!response.IsSuccessStatusCode)
            {
                throw new Exception($"Failed to insert to sales table: {response.ReasonPhrase}");
            }
        }
    }
}
