/*
 * Drives the sale screen end to end through a rig: each test starts its own rig, sends text
 * commands such as tap, type, answer, item and back, and checks the screen text that Run or Do
 * returns. It then reads the phone's local tables, the server's endpoints or the server's database
 * to confirm what was stored. Tap finds a control's number in the output of show, so a test can
 * name a control by what is printed instead of by a fixed index. Invoice reads the Address of the
 * first StaffTable row, which the tests treat as the current invoice number. Each rig is disposed
 * by await using, so no test shares state with another.
 */
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using miraVan.Models;
using Xunit;

namespace miraVan.Tests
{
    // The sale screen (GreetPage), logged in with the seed's company. The picker lists the seed's items by name:
    // 1 Bottled Water 75cl (200), 2 Milk Tin 400g (1200), 3 Rice 1kg (1500), 4 Sugar 500g (800).
    public class GreetPageTests
    {
        /// <summary>
        /// The name the tests answer to the printer action sheet; printed output starts with "---
        /// printed on " followed by this name.
        /// </summary>
        const string Printer = "BlueTooth Printer";

        /// <summary>
        /// The caller owns the returned rig and must dispose it, which every test does with await
        /// using.
        /// </summary>
        static async Task<Rig> LoggedIn()
        {
            var rig = await Rig.StartAsync();
            rig.Login();
            return rig;
        }

        // Taps a control by what `show` prints for it, e.g. Button "More Options" (texts of more than one word).
        static string Tap(Rig rig, string shown)
        {
            // The pattern needs show to print the number, a dot, a space and then the text. The
            // first match wins, so if the same text appears twice, the earlier control is tapped.
            // The asserts fail with the text as the message when no control matches.
            var m = Regex.Match(rig.Run("show"), @"(\d+)\. " + Regex.Escape(shown));
            Assert.True(m.Success, shown);
            return rig.Run("tap " + m.Groups[1].Value);
        }

        static string Invoice(Rig rig)
        {
            // Opens and disposes a fresh local connection on each call, so it sees whatever the
            // app has written so far.
            using var db = rig.Local();
            // First throws on an empty table, so call this only after at least one item has been
            // sold.
            return db.Table<StaffTable>().First().Address;
        }

        [Fact]
        public async Task The_sale_screen_opens_behind_the_expiry_check_once_and_loads_the_user()
        {
            // Starts without logging in, because the alert under test appears when the app starts,
            // before any login.
            await using var rig = await Rig.StartAsync();

            Assert.Contains("*** alert \"Microsoft Azure Hosting Limit Reached\"", rig.Started);
            // Answering the alert opens the subscription page, and back returns to the sale
            // screen.
            Assert.Contains("[PrintingPage] \"Subscription\"", rig.Run("answer OK"));
            Assert.Contains("[GreetPage]", rig.Run("back"));
            // The two answer OK steps close the dialogs that follow the login button.
            var screen = rig.Do("tap MenuFrame", "type companyid " + Rig.Company, "type username " + Rig.User, "type password " + Rig.Password,
                "tap login_button", "answer OK", "answer OK");

            Assert.Contains("Label #username \"Administrator\"", screen);
            // Waiting a second shows the alert does not come back after login, so it appears only
            // once.
            Assert.DoesNotContain("Hosting Limit", screen + rig.Run("wait 1"));
            Assert.Contains("Milk Tin 400g -|- 1200.00 x 1 = 1,200.00", rig.Sell(2));
        }

        [Fact]
        public async Task Search_adds_the_picked_items_and_the_totals_follow_and_closing_the_picker_adds_nothing()
        {
            await using var rig = await LoggedIn();

            // The number given to Sell is the picker row from the class comment, so 2 sells Milk
            // Tin at 1200.
            Assert.Contains("1. Milk Tin 400g -|- 1200.00 x 1 = 1,200.00", rig.Sell(2));
            var screen = rig.Sell(3);
            // Opening the picker and closing it without a pick must add nothing; the count of two
            // lines below proves it.
            rig.Do("tap EntryFullName", "tap Close");

            Assert.Contains("2. Rice 1kg -|- 1500.00 x 1 = 1,500.00", screen);
            Assert.Contains("#subtotal \"2,700.00\"", screen);
            Assert.Contains("#total \"2,700.00\"", screen);
            using var db = rig.Local();
            // StaffTable holds one row per receipt line, so two sales give 2 rows.
            Assert.Equal(2, db.Table<StaffTable>().Count());
            var rice = db.Table<pelvatra_acct_arrangement>().ToList().Single(x => x.description2 == "Rice 1kg");
            // The unit price is stored without decimals ("1500"), while the line total is
            // formatted with a thousands separator ("1,500.00").
            Assert.Equal(("1500", "1", "1,500.00"), (rice.unitprice, rice.unitqty, rice.unittotal));
        }

        [Fact]
        public async Task A_barcode_adds_its_item_an_unknown_one_is_not_found_and_an_empty_one_is_asked_for()
        {
            await using var rig = await LoggedIn();

            // Tapping Go with the barcode box empty asks for a barcode.
            Assert.Contains("Enter barcode", rig.Run("tap Go"));
            Assert.Contains("No item found with barcode '999'", rig.Do("answer OK", "type barcode 999", "tap Go"));
            // "enter barcode" submits through the entry's completion instead of Go; both paths run
            // the same search.
            var screen = rig.Do("answer OK", "type barcode 6001003", "enter barcode");

            Assert.Contains("1. Sugar 500g -|- 800.00 x 1 = 800.00", screen);
            Assert.Contains("#total \"800.00\"", screen);
            using var db = rig.Local();
            Assert.Equal("Sugar 500g", db.Table<pelvatra_acct_arrangement>().Single().description2);
        }

        [Fact]
        public async Task Plus_and_minus_set_the_quantity_of_the_next_item()
        {
            await using var rig = await LoggedIn();

            // The quantity starts at 1, so two + taps make 3 and one - tap brings it to 2.
            Assert.Contains("#qty \"2\"", rig.Do("tap +", "tap +", "tap -"));
            var screen = rig.Sell(2);

            Assert.Contains("Milk Tin 400g -|- 1200.00 x 2 = 2,400.00", screen);
            Assert.Contains("#total \"2,400.00\"", screen);
            // After a sale the quantity goes back to 1 for the next item.
            Assert.Contains("#qty \"1\"", screen);
        }

        [Fact]
        public async Task A_line_card_opens_the_popup_whose_save_changes_the_quantity_and_whose_delete_removes_the_line()
        {
            await using var rig = await LoggedIn();
            rig.Sell(2);
            rig.Sell(3);

            // The first card opened here belongs to Rice, the later sale, as the saved line below
            // shows.
            Assert.Contains("[SelectColorSizePopup]", rig.Run("item MyListView 1 1"));
            var saved = rig.Do("type QtyEntry 3", "tap Save");
            rig.Run("item MyListView 1 2");
            Assert.Contains("Delete record: 1. Milk Tin 400g", Tap(rig, "Button \"Delete This Item\""));
            var deleted = rig.Run("answer Yes");

            Assert.Contains("Rice 1kg -|- 1500.00 x 3 = 4,500.00", saved);
            // 5,700.00 is Milk's 1,200.00 plus 3 × 1,500.00 for Rice.
            Assert.Contains("#total \"5,700.00\"", saved);
            Assert.DoesNotContain("Milk Tin", deleted);
            Assert.Contains("#total \"4,500.00\"", deleted);
            using var db = rig.Local();
            // The line that is left stores its receipt text at the end of FullName.
            Assert.EndsWith("Rice 1kg -|- 1500.00 x 3 = 4,500.00", db.Table<StaffTable>().Single().FullName);
        }

        [Fact]
        public async Task New_empties_the_receipt_after_the_confirm_and_makes_a_new_invoice()
        {
            await using var rig = await LoggedIn();
            rig.Sell(1);
            // The invoice is read before New, so it can be compared with the one made after.
            var first = Invoice(rig);

            Assert.Contains("Delete all record", rig.Run("tap New"));
            var screen = rig.Run("answer Yes");
            rig.Sell(1);

            Assert.DoesNotContain("MyListView", screen);
            // An empty receipt shows the total as "00.00".
            Assert.Contains("#total \"00.00\"", screen);
            Assert.NotEqual(first, Invoice(rig));
        }

        [Fact]
        public async Task Pay_cash_prints_the_receipt_offers_a_reprint_resets_the_screen_and_uploads_the_sale()
        {
            await using var rig = await LoggedIn();
            rig.Sell(2);
            rig.Sell(3);
            var invoice = Invoice(rig);

            // Paying first asks which printer to use.
            Assert.Contains("*** action sheet \"Select printer device.\"", rig.Run("tap PayCashContainer"));
            var printed = rig.Run("answer " + Printer);
            // YesButton on the reprint popup prints again with the same invoice number.
            var again = rig.Run("tap YesButton");
            // No closes the popup and resets the sale screen.
            var screen = rig.Run("tap No");

            foreach (var text in new[] { "--- printed on " + Printer, "MIRA VAN FOODS", "Invoice No : " + invoice,
                "1. Milk Tin 400g -|- 1200.00 x 1 = 1,200.00", "2. Rice 1kg -|- 1500.00 x 1 = 1,500.00", "N2,700.00", "[ReprintPopup]" })
                Assert.Contains(text, printed);
            Assert.Contains("Invoice No : " + invoice, again);
            Assert.Contains("[GreetPage]", screen);
            Assert.DoesNotContain("MyListView", screen);
            // The server lists the sale total without a thousands separator, as 2700.00.
            Assert.Contains("2700.00", await rig.ServerHas("/listsales.ashx?term1=" + Rig.Company, invoice));
            Assert.Contains("Rice 1kg", await rig.Get("/listsales_endsales.ashx?term1=" + Rig.Company));
            using (var server = rig.ServerDb())
                Assert.Equal(new[] { 2700.0, 2700.0 }, server.Table<miraVanServer.SaleLine>().Where(x => x.Invoiceno == invoice).Select(x => x.TotalPayable));
            using var db = rig.Local();
            // The local line table is emptied once the sale is paid.
            Assert.Equal(0, db.Table<pelvatra_acct_arrangement>().Count());
        }

        [Fact]
        public async Task Pay_later_takes_an_amount_and_pay_cash_posts_the_arrangement_and_the_payment()
        {
            await using var rig = await LoggedIn();
            rig.Sell(3);

            Assert.Contains("Total Payable: 1,500.00", Tap(rig, "Button \"More Options\""));
            Tap(rig, "Button \"Customer gen\"");
            Assert.Contains("#customername \"Ada Stores\"", rig.Run("item MyListView 1"));
            // Paying 1000 against 1500 leaves a balance of 500.00.
            Assert.Contains("#total_balance \"500.00\"", rig.Run("type txtamount_paid 1000"));
            Assert.Contains("[GreetPage]", rig.Run("tap pay_cashp"));
            Assert.Contains("paylater yes 2", rig.Run("tap PayCashContainer"));
            rig.Do("answer OK", "answer " + Printer, "tap No");

            // The Payment page lists customer, total, amount paid and balance: 1500 − 1000 = 500.
            Assert.Contains("Ada Stores | 1500.00 | 1000.00 | 500.00", rig.Run("tap Payment"));
        }

        [Fact]
        public async Task Discount_opens_with_the_total_due()
        {
            await using var rig = await LoggedIn();
            rig.Sell(3);

            var screen = rig.Run("tap Discount");

            Assert.Contains("[Discount]", screen);
            Assert.Contains("Total Payable: 1,500.00", screen);
        }

        [Fact]
        public async Task A_customer_picked_from_the_list_is_on_the_receipt()
        {
            await using var rig = await LoggedIn();
            rig.Sell(3);

            Assert.Contains("[customer_list]", rig.Run("tap Customer"));
            rig.Run("item MyListView 1");
            var printed = rig.Do("tap PayCashContainer", "answer " + Printer);

            // The picked customer's name is printed in upper case.
            Assert.Contains("Customer   : ADA STORES", printed);
            // The next sale, with no customer picked, is the general customer's again.
            rig.Run("tap No");
            rig.Sell(3);
            Assert.Contains("Customer   : GENERAL CUSTOMER", rig.Run("tap PayCashContainer"));
        }

        [Fact]
        public async Task Held_sales_are_listed_and_a_pick_brings_the_lines_back_once()
        {
            await using var rig = await LoggedIn();
            rig.Sell(3);
            // SAVE holds the sale and clears the receipt.
            Assert.DoesNotContain("MyListView", rig.Run("tap SAVE"));
            rig.Sell(1);
            // Save and Print both holds the sale and prints it.
            Tap(rig, "Button \"Save and Print\"");
            Assert.Contains("Bottled Water 75cl -|- 200.00 x 1 = 200.00", rig.Run("answer " + Printer));
            rig.Run("tap No");

            // VIEW lists both held sales with their totals, 1,500.00 and 200.00.
            var list = rig.Run("tap VIEW");
            rig.Run("item RecordsListView 1 1");
            rig.Do("tap Customer", "item MyListView 1");
            // Visiting the customer list and the menu and coming back must not restore the held
            // lines a second time, so only one row is left.
            var screen = rig.Run("tap Menu") + rig.Run("back");

            Assert.Contains("[Save_List_save]", list);
            Assert.Contains("1,500.00", list);
            Assert.Contains("200.00", list);
            Assert.Contains("ListView #MyListView 1 row", screen);
            Assert.Contains("[1 1. Rice 1kg -|- 1500.00 x 1 = 1,500.00] | [2 ]", screen);
            Assert.Contains("#total \"1,500.00\"", screen);
            using var db = rig.Local();
            // The two held sales stay in StaffTable_save after one is brought back.
            Assert.Equal(2, db.Table<StaffTable_save>().Count());
        }

        [Fact]
        public async Task QR_prints_the_item_text_on_the_chosen_printer()
        {
            await using var rig = await LoggedIn();
            // Paying once picks the printer, and QR then prints on that printer.
            rig.Do("tap PayCashContainer", "answer " + Printer, "tap No");

            Assert.Contains("[QR code: Search]", rig.Run("tap QR"));
        }

        [Fact]
        public async Task Held_sales_go_to_the_cloud_when_save_to_cloud_is_checked()
        {
            await using var rig = await LoggedIn();
            rig.Sell(3);
            var invoice = Invoice(rig);
            rig.Run("tap SAVE");
            // A held sale that the server refuses (it has no company) waits for the next pass; it holds up nothing.
            using (var db = rig.Local())
                db.Insert(new pelvatra_acct_arrangement_save { companyxid = "", invoiceno = "7009-1", ddate = System.DateTime.Now, description2 = "Rice 1kg",
                    unitprice = "1500", unitqty = "1", unittotal = "1,500.00", totalpayable = "1,500.00", accounttype = "done" });
            // Checking save to cloud and closing the list starts the upload of the held sales.
            rig.Do("tap VIEW", "toggle chkSaveToCloud", "tap closebtn");

            Assert.Contains("1500.00", await rig.ServerHas("/list_save.ashx?companyxid=" + Rig.Company, invoice));
            // The post count is taken before waiting, so only the posts made in the next four
            // seconds are counted.
            int posts = rig.Asked["/salesinsert2022_save.ashx"];
            rig.Run("wait 4");
            // The range 1 to 4 allows for timing: while the refused row remains, posting keeps
            // going in passes.
            Assert.InRange(rig.Asked["/salesinsert2022_save.ashx"] - posts, 1, 4);
            Assert.Contains(invoice, Tap(rig, "Button \"Cloud List\""));
            using (var db = rig.Local())
                Assert.Equal("7009-1", db.Table<pelvatra_acct_arrangement_save>().Single().invoiceno);
        }

        [Fact]
        public async Task Sync_replaces_the_local_stock_with_the_servers()
        {
            await using var rig = await LoggedIn();
            using (var db = rig.Local())
            {
                // The local stock is made to differ from the server: an extra item is added, and
                // Rice is deleted by its description2 key.
                db.Insert(new inventory_main { description2 = "Old Item", officer = "5" });
                db.Delete<inventory_main>("Rice 1kg");
            }

            Assert.Contains("Data synced successfully.", Tap(rig, "Button \"Sync\""));

            using var after = rig.Local();
            // After Sync, Old Item is gone and Rice is back, so the local table matches the
            // server's four items.
            Assert.Equal(new[] { "Bottled Water 75cl", "Milk Tin 400g", "Rice 1kg", "Sugar 500g" },
                after.Table<inventory_main>().ToList().Select(x => x.description2).OrderBy(x => x));
        }

        [Fact]
        public async Task The_barcode_option_switch_shows_its_alert()
        {
            await using var rig = await LoggedIn();

            // "Switch off" is the switch in its current state, so tapping it turns the barcode
            // option on.
            Assert.Contains("Barcode Option is now enabled, click search and scan", Tap(rig, "Switch off"));
            Assert.Contains("Extra option disabled", rig.Run("answer OK") + Tap(rig, "Switch on"));
        }

        [Fact]
        public async Task Every_navigation_handler_opens_its_page()
        {
            await using var rig = await LoggedIn();

            // Each pair is a control as show prints it and the page header it must open.
            foreach (var (control, page) in new[] { ("Button \"Menu\"", "[MenuPage]"), ("Frame (tappable) #MenuFrame", "[login_main]"),
                ("Button \"Cloud List\"", "[sales_list_save]"), ("Button \"Save List\"", "[Save_List]"), ("Button \"Payment\"", "[Payment]"),
                ("Button #saleslist", "[sales_list]"), ("Button #AddItemContainer", "[inventory]"), ("Button \"Stock List\"", "[Stock_List]"),
                ("Button \"Edit List\"", "[Edit_List]"), ("Button \"Company\"", "[CompanyInfo]"), ("Button \"Pack\"", "[bundle]"),
                ("Button \"VIEW\"", "[Save_List_save]") })
            {
                Assert.Contains(page, Tap(rig, control));
                // Going back after each page puts the sale screen in front again, so the next
                // control can be found on it.
                Assert.Contains("[GreetPage]", rig.Run("back"));
            }
        }
    }
}
