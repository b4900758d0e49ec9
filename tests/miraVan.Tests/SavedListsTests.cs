/*
 * Covers the lists of sales that wait on the phone or in the cloud. Each test builds sales through
 * the sale screen, or inserts rows straight into the phone's database. It then drives the list
 * page and checks the phone's tables and the server's answers or its own database afterwards. Held
 * reads the newest held invoice number. HeldInTheCloud builds on it to wait for a held sale to
 * reach the server. Refused and Today are shared with the other test classes.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using miraVan.Models;
using Xunit;

namespace miraVan.Tests
{
    // The lists of sales kept on the phone and in the cloud: Save List (finished sales waiting for upload), the held
    // sales of the sale screen's VIEW, the drafts waiting for the cloud, and the cloud list.
    public class SavedListsTests
    {
        /// <summary>
        /// The yyyy-MM-dd form is the one the app shows in its lists and the one the server queries
        /// take.
        /// </summary>
        internal static string Today => DateTime.Today.ToString("yyyy-MM-dd");

        // With the server stopped, the step brings up the page's error alert, not a crash; once it is answered no
        // spinner is left running. Returns the screen after the answer.
        internal static string Refused(Rig rig, string step)
        {
            var screen = rig.Run(step);
            Assert.DoesNotContain("!!! ", screen);
            Assert.Contains("*** alert \"Error\"", screen);
            screen = rig.Run("answer OK");
            Assert.DoesNotContain("!!! ", screen);
            Assert.DoesNotContain("#activ running", screen);
            return screen;
        }

        static string Held(Rig rig)
        {
            using var db = rig.Local();
            // Last on the listed rows picks the held sale saved most recently. With no held sale,
            // Last throws and the test fails there.
            return db.Table<pelvatra_acct_arrangement_save>().ToList().Last().invoiceno;
        }

        // Save to cloud checked, then a held sale of rice, once the server has it.
        static async Task<string> HeldInTheCloud(Rig rig)
        {
            // The checkbox has to be on before SAVE for the held sale to go to the cloud as well,
            // and it stays on for later saves in the same run.
            rig.Do("tap VIEW", "toggle chkSaveToCloud", "tap closebtn");
            rig.Sell(3);
            rig.Run("tap SAVE");
            string rice = Held(rig);
            // ServerHas gives up after its tries without failing, so a sale that never arrives is
            // caught by the later assertions instead.
            await rig.ServerHas("/list_save.ashx?companyxid=1001", rice);
            return rice;
        }

        [Fact]
        public async Task Save_list_shows_a_sale_whose_upload_was_cut_off_prints_and_uploads_it_by_hand()
        {
            await using var rig = await Rig.StartAsync();
            rig.Login();
            // An upload the phone did not finish leaves the sale's lines "started": the sale screen's timer takes only
            // "done" lines, so they wait for the Save List.
            using (var db = rig.Local())
                db.Insert(new pelvatra_acct_arrangement { companyx = "Mira Van Foods", companyxid = Rig.Company, users = Rig.User, invoiceno = "7001-1001-1",
                    ddate = DateTime.Now, description2 = "Rice 1kg", unitprice = "1500", unitqty = "2", unittotal = "3,000.00", totalpayable = "3,000.00",
                    barcode = "Cash", accounttype = "started" });

            // Tap 6 on the sale screen opens the Save List.
            var list = rig.Run("tap 6");
            Assert.Contains("[Save_List]", list);
            Assert.Contains("Cash | Administrator | 1001 | 7001-1001-1 | " + Today + " | 3,000.00 | started", list);
            Assert.Contains("Items Count: 1", list);
            Assert.Contains("Sum: 3,000.00", list);
            // The printed summary lists the finished ("done") sales only.
            Assert.Contains("******** Sales Record ********", rig.Do("tap Print", "answer BlueTooth Printer"));

            // The upload asks for confirmation and then reports its progress before the success
            // alert.
            Assert.Contains("All invoices UPLOADED successfully!", rig.Do("tap uploadRecordButton", "answer Yes", "answer OK"));
            // Uploaded lines leave the local list, so the count drops to 0.
            Assert.Contains("Items Count: 0", rig.Run("answer OK"));
            using (var db = rig.Local())
                Assert.Equal(0, db.Table<pelvatra_acct_arrangement>().Count());
            var sales = await rig.Get($"/listsales.ashx?term1=1001&startDate={Today}&endDate={Today}");
            Assert.Contains("\"7001-1001-1\",\"3000.00\"", sales);
            using (var server = rig.ServerDb())
                Assert.Equal(3000, server.Table<miraVanServer.SaleLine>().Single(x => x.Invoiceno == "7001-1001-1").TotalPayable);
        }

        [Fact]
        public async Task Held_sales_reprint_delete_pay_cash_and_delete_all()
        {
            await using var rig = await Rig.StartAsync();
            rig.Login();
            rig.Sell(3);
            rig.Run("tap SAVE");
            string rice = Held(rig);
            rig.Sell(1);
            rig.Run("tap SAVE");
            string water = Held(rig);

            var list = rig.Run("tap VIEW");
            // Rice at 1,500 and water at 200 give the 1,700 sum. Rows are numbered in the order
            // they were held.
            Assert.Contains("1: [1 Save | Administrator | " + rice + " | " + Today + " | 1,500.00 |", list);
            Assert.Contains("2: [1 Save | Administrator | " + water + " | " + Today + " | 200.00 |", list);
            Assert.Contains("Sum: 1,700.00", list);
            // The second number after the row picks that row's action. Action 2 prints the bill.
            var bill = rig.Do("item RecordsListView 1 2", "answer BlueTooth Printer");
            Assert.Contains("** BILL (THIS IS NOT RECEIPT) **\n" + rice + "\nName: General Customer - " + Today + "\n\nRice 1kg\n1 x 1500 = 1,500.00", bill);
            Assert.DoesNotContain("--- printed on", rig.Do("item RecordsListView 1 2", "answer No Printer"));

            // Action 3 deletes the held sale after a Yes.
            Assert.Contains("Invoice " + water + " has been deleted.", rig.Do("item RecordsListView 2 3", "answer Yes"));
            Assert.Contains("Sum: 1,500.00", rig.Run("answer OK"));

            // Action 4 pays the held sale in cash and prints a 1,500 total. The deleted water sale
            // never reaches the server.
            Assert.Contains("Grand Total: 1,500.00", rig.Do("item RecordsListView 1 4", "answer BlueTooth Printer"));
            Assert.Contains("Sum: 0.00", rig.Run("show"));
            var sales = await rig.ServerHas($"/listsales.ashx?term1=1001&startDate={Today}&endDate={Today}", rice);
            Assert.Contains("\"" + rice + "\",\"1500.00\"", sales);
            Assert.DoesNotContain(water, sales);
            using (var db = rig.Local())
                Assert.Empty(db.Table<pelvatra_acct_arrangement_save>().ToList().Where(x => x.invoiceno == rice || x.invoiceno == water));

            // The next sale on the sale screen is a new invoice, not the one just paid.
            Assert.Contains("[GreetPage]", rig.Run("tap closebtn"));
            rig.Sell(4);
            rig.Run("tap SAVE");
            // A new sale after the cash payment must not reuse the paid invoice number.
            Assert.NotEqual(rice, Held(rig));
            Assert.Contains("1 row", rig.Run("tap VIEW"));
            // Tap 9 on the held list deletes every held sale after a Yes.
            Assert.Contains("0 rows", rig.Do("tap 9", "answer Yes"));
            using (var db = rig.Local())
                Assert.Equal(0, db.Table<pelvatra_acct_arrangement_save>().Count());
        }

        [Fact]
        public async Task A_held_sale_tapped_comes_back_to_the_sale_screen()
        {
            await using var rig = await Rig.StartAsync();
            rig.Login();
            rig.Sell(3);
            // SAVE clears the sale screen, so the total falls back to its empty form.
            Assert.Contains("#total \"00.00\"", rig.Run("tap SAVE"));
            Assert.Contains("[GreetPage]", rig.Do("tap VIEW", "tap closebtn"));

            // Action 1 brings the held sale back. The screen refills in the background, so Until
            // waits for the total.
            var screen = rig.Do("tap VIEW", "item RecordsListView 1 1");
            screen += rig.Until("#total \"1,500.00\"");

            Assert.Contains("[GreetPage]", screen);
            Assert.Contains("1. Rice 1kg -|- 1500.00 x 1 = 1,500.00", screen);
            Assert.Contains("#total \"1,500.00\"", screen);
        }

        [Fact]
        public async Task Drafts_upload_to_the_cloud_and_delete_all()
        {
            await using var rig = await Rig.StartAsync();
            rig.Login();
            rig.Sell(3);
            rig.Run("tap SAVE");
            // The rice sale is the draft that should upload. The inserted pair below is the one
            // that should fail.
            string rice = Held(rig);
            // A held sale whose second line the server refuses (it has no company).
            using (var db = rig.Local())
                foreach (var company in new[] { Rig.Company, "" })
                    db.Insert(new pelvatra_acct_arrangement_save { companyxid = company, invoiceno = "7009-1", ddate = DateTime.Now, description2 = "Sugar 500g",
                        unitprice = "800", unitqty = "1", unittotal = "800.00", totalpayable = "1,600.00", accounttype = "done" });

            var drafts = rig.Do("tap VIEW", "tap Draft");
            Assert.Contains("[PelvatraSaveRecordsPage]", drafts);
            Assert.Contains(rice + " | General Customer | Administrator | " + Today, drafts);
            Assert.Contains("Total: 1,500.00 | Rice 1kg 1x1500 | Items: 1 | Sum: 1500 | Status: done", drafts);
            // The upload goes on past the refused line, so the rice draft still reaches the
            // server.
            Assert.Contains("Failed to post record", rig.Do("tap uploadRecordButton", "answer OK", "answer Yes", "answer OK"));
            Assert.DoesNotContain("UPLOADED successfully", rig.Run("answer OK"));
            Assert.Contains("\"Invoiceno\":\"" + rice + "\",\"Ddate\":\"" + Today + "\",\"Totalpayable\":\"1500.00\"", await rig.Get("/list_save.ashx?companyxid=1001"));
            using (var server = rig.ServerDb())
                Assert.Equal(1500, server.Table<miraVanServer.SavedLine>().Single(x => x.Invoiceno == rice).TotalPayable);
            using (var db = rig.Local())
            {
                // The uploaded draft is gone from the phone, and both lines of the refused sale
                // are still there.
                Assert.Equal(new[] { "7009-1", "7009-1" }, db.Table<pelvatra_acct_arrangement_save>().Select(x => x.invoiceno));
                // Clearing the table lets the Delete All check start from exactly one new draft.
                db.Execute("DELETE FROM pelvatra_acct_arrangement_save");
            }

            rig.Do("back", "tap closebtn");
            rig.Sell(1);
            rig.Run("tap SAVE");
            Assert.Contains("1 row", rig.Do("tap VIEW", "tap Draft"));
            // Tap 3 on the drafts page deletes every draft after a Yes.
            Assert.Contains("All records deleted.", rig.Do("tap 3", "answer Yes"));
            using (var db = rig.Local())
                Assert.Equal(0, db.Table<pelvatra_acct_arrangement_save>().Count());
        }

        [Fact]
        public async Task Save_to_cloud_then_the_cloud_list_deletes_the_local_copy_pays_cash_and_deletes_all_records()
        {
            await using var rig = await Rig.StartAsync();
            rig.Login();
            string rice = await HeldInTheCloud(rig);

            // Tap 5 from the held list opens the cloud list.
            var cloud = rig.Do("tap VIEW", "tap 5");
            Assert.Contains("[sales_list_save]", cloud);
            Assert.Contains(Today + " | General Customer | 1001 | " + rice + " | Administrator | 1500.00", cloud);
            Assert.Contains("Items: 1", cloud);
            // Action 2 removes only the phone's copy; the cloud entry stays in the list.
            Assert.Contains(rice + " from local save table?", rig.Run("item MyListView 1 2"));
            Assert.Contains(rice, rig.Run("answer Yes"));

            // Action 3 posts the cloud sale as a finished sale. A refresh then empties the list,
            // the cloud entry is gone, and the sale shows in the day's sales.
            Assert.Contains("Sales Posted Successfully", rig.Run("item MyListView 1 3"));
            Assert.Contains("0 rows", rig.Do("answer OK", "tap refresh_button"));
            Assert.DoesNotContain(rice, await rig.Get("/list_save.ashx?companyxid=1001"));
            Assert.Contains("\"" + rice + "\",\"1500.00\"", await rig.ServerHas($"/listsales.ashx?term1=1001&startDate={Today}&endDate={Today}", rice));

            rig.Do("tap closebtn", "tap closebtn");
            rig.Sell(1);
            rig.Run("tap SAVE");
            string water = Held(rig);
            // Save to cloud is still on from HeldInTheCloud, so this held sale goes up too.
            await rig.ServerHas("/list_save.ashx?companyxid=1001", water);
            Assert.Contains(water, rig.Do("tap VIEW", "tap 5"));
            // End sales on the cloud list deletes every cloud record, leaving an empty array on
            // the server.
            Assert.Contains("All records deleted", rig.Do("tap end_sales", "answer Yes"));
            Assert.Contains("0 rows", rig.Run("answer OK"));
            Assert.Equal("[]", await rig.Get("/list_save.ashx?companyxid=1001"));
        }

        [Fact]
        public async Task With_the_server_stopped_the_cloud_list_reports_a_failed_pay_cash_deletes_the_local_copy_and_opens_again()
        {
            await using var rig = await Rig.StartAsync();
            rig.Login();
            string rice = await HeldInTheCloud(rig);
            Assert.Contains(rice, rig.Do("tap VIEW", "tap 5"));
            await rig.StopServer();

            // PAY CASH tells the user that it failed.
            Assert.Contains("*** alert \"Error\"", rig.Run("item MyListView 1 3"));
            // Deleting the local copy still works offline.
            var screen = rig.Do("answer OK", "item MyListView 1 2", "answer Yes");
            // The list must open again with its spinner stopped, even though its refresh cannot
            // reach the server.
            screen += rig.Do("tap closebtn", "tap 5");
            Assert.DoesNotContain("!!! ", screen);
            Assert.Contains("[sales_list_save]", screen);
            Assert.Contains("#activ stopped", screen);
            using var db = rig.Local();
            Assert.Empty(db.Table<pelvatra_acct_arrangement_save>().ToList().Where(x => x.invoiceno == rice));
        }

        [Fact]
        public async Task Only_the_administrator_deletes_all_held_or_cloud_sales()
        {
            await using var rig = await Rig.StartAsync();
            // Seller1 is not the administrator, so both delete-all buttons must refuse.
            rig.Login("Seller1", "seller123");
            rig.Sell(3);
            rig.Run("tap SAVE");

            Assert.Contains("Only administrator can delete records", rig.Do("tap VIEW", "tap 9", "answer Yes"));
            Assert.Contains("1 row", rig.Run("answer OK"));
            Assert.Contains("Only administrator can delete records", rig.Do("tap 5", "tap end_sales", "answer Yes"));
            using var db = rig.Local();
            // The held sale survives both refusals.
            Assert.Equal(1, db.Table<pelvatra_acct_arrangement_save>().Count());
        }
    }
}
