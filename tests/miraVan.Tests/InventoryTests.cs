/*
 * Runs the inventory jobs through the rig: receiving stock into a list and posting it, the stock
 * list with its print, search and per-item sales, the edit list, item edits of price, picture and
 * delete, and packs built from a retail item. Tests check the screen text, the server's stock
 * listing fetched with rig.Get, and the phone's inventory_main and work tables. Several tests stop
 * the server partway through to check that a failed post leaves its list in place. Controls are
 * reached by number, through No, which reads the number from screen text.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using miraVan.Models;
using Xunit;
using static miraVan.Tests.SavedListsTests;

namespace miraVan.Tests
{
    // Inventory, stock, item editing and packs: each job as a user runs it at the phone.
    public class InventoryTests
    {
        // The number that show gave a control or a list row, found by what it printed (e.g. Button "Edit List").
        static string No(string screen, string what) => Regex.Match(screen, @"(\d+)[.:] " + Regex.Escape(what)).Groups[1].Value;

        [Fact]
        public async Task Receive_stock_fills_the_form_lists_the_items_and_posts_them_to_the_server_and_the_local_inventory()
        {
            await using var rig = await Rig.StartAsync();
            rig.Login();
            var menu = rig.Run("tap Menu");
            // Menu entries are tappable grids, found by their caption.
            Assert.Contains("[inventory]", rig.Run("tap " + No(menu, "Grid (tappable) \"Inventory\"")));

            Assert.Contains("1: Rice 1kg", rig.Run("type EntryFullName Ri"));
            // Picking Rice loads its cost price of 1200, so a quantity of 10 gives 12,000.00.
            var form = rig.Do("item AutoCompleteListView 1", "type unitqty 10");
            Assert.Contains("#costprice \"1200.00\"", form);
            Assert.Contains("#unittotal \"12,000.00\"", form);
            // The expiry is thirty days ahead, written as yyyy-MM-dd, which is how the button
            // shows it.
            var expiry = DateTime.Today.AddDays(30).ToString("yyyy-MM-dd");
            Assert.Contains("#btnExpiryDate \"" + expiry + "\"", rig.Do("tap btnExpiryDate", "pick expiryDatePicker " + expiry, "tap Done"));
            Assert.Contains("2: Groceries", rig.Run("type description Gr"));
            rig.Do("item AutoCompleteListView1 1", "tap save_record");
            Assert.Contains("1: Sugar 500g", rig.Run("type description2 Su"));
            // Sugar's cost is overridden to 600, so 5 × 600 = 3,000.00.
            Assert.Contains("#unittotal \"3,000.00\"", rig.Do("item AutoCompleteListView2 1", "type costprice 600", "type unitqty 5"));
            rig.Do("tap save_record", "type EntryFullName Milk", "item AutoCompleteListView 1", "tap save_record");
            // Rows list the newest line first, so row 1 is the third record, Milk at its own cost
            // of 950.00.
            Assert.Contains("1: 3. Milk Tin 400g x 1 = 950.00", rig.Run("show"));
            var list = rig.Do("item MyListView 1", "answer Delete Item", "answer Yes", "answer OK");
            Assert.Contains("1: 2. Sugar 500g x 5 = 3,000.00", list);
            Assert.Contains("2: 1. Rice 1kg x 10 = 12,000.00", list);
            // 15,000.00 is 12,000.00 for Rice plus 3,000.00 for Sugar, after Milk was deleted.
            Assert.Contains("#subtotal \"15,000.00\"", list);

            Assert.Contains("Record added succefully", rig.Run("tap Post_Inventory_Main"));
            Assert.Contains("#MyListView 0 rows", rig.Run("answer Okay"));
            var stock = await rig.Get("/Stock_List.ashx?term1=" + Rig.Company);
            // Received quantities are added to the server stock: Rice goes from 50 to 60 and Sugar
            // from 40 to 45, while Milk stays at 30 because its line was deleted before the post.
            Assert.Contains("\"Rice 1kg\",\"60\"", stock);
            Assert.Contains("\"Sugar 500g\",\"45\",\"800.00\",\"600.00\"", stock);
            Assert.Contains("\"Milk Tin 400g\",\"30\"", stock);
            using var db = rig.Local();
            var rice = db.Find<inventory_main>("Rice 1kg");
            // The local Rice row is set to the received 10, not the server's 60, and keeps the
            // category Grains and the sell price 1500.00 in officer.
            Assert.Equal(("Grains", 10, "1500.00"), (rice.description, rice.unityqty, rice.officer));
            Assert.Equal(5, db.Find<inventory_main>("Sugar 500g").unityqty);
            // Both work tables are emptied by a successful post.
            Assert.Equal(0, db.Table<StaffTable>().Count() + db.Table<pelvatra_acct_arrangement>().Count());

            // With the server gone the post fails and the list stays for the next try.
            rig.Do("type EntryFullName Milk", "item AutoCompleteListView 1", "tap save_record");
            await rig.StopServer();
            Assert.Contains("ERROR LOG NP 500317", rig.Run("tap Post_Inventory_Main"));
            var kept = rig.Run("answer OK");
            Assert.DoesNotContain("succefully", kept);
            Assert.Contains("#MyListView 1 row", kept);
            // The same connection, still open, sees the unposted line kept.
            Assert.Equal(1, db.Table<pelvatra_acct_arrangement>().Count());
        }

        [Fact]
        public async Task Stock_list_shows_searches_prints_and_opens_an_items_sale_which_delete_invoice_removes()
        {
            await using var rig = await Rig.StartAsync();
            // A sale of 2 Sugar is posted straight to the server before login, so the stock list
            // shows the sale.
            var sale = "{\"params\":{\"unitprice\":\"800\",\"unitqty\":\"2\",\"unittotal\":\"1600\",\"description2\":\"Sugar 500g\",\"ddate\":\"2026-01-05\","
                + "\"invoiceno\":\"5000-1001-1\",\"companyxid\":\"1001\",\"users\":\"Administrator\",\"clientname\":\"Ada Stores\"}}";
            (await rig.Http.PostAsync("/salesinsert2022.asmx/Addsales", new StringContent(sale, Encoding.UTF8, "application/json"))).EnsureSuccessStatusCode();
            rig.Login();
            var menu = rig.Run("tap Menu");
            var list = rig.Run("tap " + No(menu, "Grid (tappable) \"Stock List\""));
            // Columns are row, name, sell price, cost price and quantity; 38 is the seeded 40
            // minus the 2 sold.
            Assert.Contains("3 | Sugar 500g | 800.00 | 650.00 | 38", list);
            // The total adds up all quantities: 100 + 50 + 38 + 30 = 218.
            Assert.Contains("#total_stock \"218.00\"", list);

            var printed = rig.Do("tap " + No(list, "Button \"Print Stock Report\""), "answer BlueTooth Printer");
            Assert.Contains("INVENTORY REPORT", printed);
            // Carriage returns are removed so the multi-line text compares the same whatever line
            // ending is used.
            Assert.Contains("Sugar 500g\nCost: 650.00   Sell: 800.00\nQty: 38", printed.Replace("\r", ""));
            Assert.Contains("TOTAL STOCK : 218", printed);
            var found = rig.Run("type running_balance Su");
            Assert.Contains("#MyListView 1 row", found);
            // Searching narrows the list to Sugar, and the total is recomputed over the shown rows
            // only.
            Assert.Contains("#total_stock \"38.00\"", found);

            Assert.Contains("1: 5000-1001-1 | Sugar 500g | 2026-01-05 | 2", rig.Run("item MyListView 1"));
            Assert.Contains("#invoiceno \"5000-1001-1\"", rig.Run("item MyListView 1"));
            Assert.Contains("Record deleted", rig.Run("tap Delete"));
            Assert.Contains("[inventory_sales_page]", rig.Run("answer OK"));
            Assert.Equal("[]", await rig.Get("/inventory_sales.ashx?term1=Sugar%20500g&term2=" + Rig.Company));
            // Deleting the invoice removes the sale on the server and returns its 2 units,
            // bringing Sugar back to 40.
            Assert.Contains("\"Sugar 500g\",\"40\"", await rig.Get("/Stock_List.ashx?term1=" + Rig.Company));
        }

        [Fact]
        public async Task Edit_list_shows_and_searches_the_stock_and_opens_the_picked_item()
        {
            await using var rig = await Rig.StartAsync();
            var sale = rig.Login();

            // The Edit List button is found in the screen text that Login returned.
            var list = rig.Run("tap " + No(sale, "Button \"Edit List\""));
            Assert.Contains("[Edit_List]", list);
            // Rows show row number, name and quantity.
            Assert.Contains("1 | Bottled Water 75cl | 100", list);
            Assert.Contains("4 | Milk Tin 400g | 30", list);
            var found = rig.Run("type running_balance Ri");
            Assert.Contains("#MyListView 1 row", found);
            Assert.Contains("1: 2 | Rice 1kg | 50", found);
            var item = rig.Run("item MyListView 1");
            Assert.Contains("[inventory_recall]", item);
            Assert.Contains("#description2 \"Rice 1kg\"", item);
        }

        [Fact]
        public async Task With_the_server_stopped_the_stock_lists_searches_and_item_edits_show_an_error_and_keep_the_local_stock()
        {
            await using var rig = await Rig.StartAsync();
            var sale = rig.Login();
            // The server stops right after login, so every later request fails.
            await rig.StopServer();

            Assert.Contains("[Edit_List]", Refused(rig, "tap " + No(sale, "Button \"Edit List\"")));
            Refused(rig, "type running_balance Ri");
            rig.Do("back", "tap " + No(sale, "Button \"Stock List\""), "answer OK");
            Refused(rig, "type running_balance Su");
            rig.Do("back", "tap Menu");
            // The menu entry numbered 18 opens item editing.
            Assert.Contains("[inventory_recall]", rig.Run("tap 18"));
            Refused(rig, "tap Delete");

            rig.Run("back");
            var picker = rig.Run("tap EntryFullName");
            var edit = rig.Run("item ItemsListView " + No(picker, "Rice 1kg") + " 1");
            rig.Run("tap " + No(edit, "Button \"Change Price\""));
            Assert.Contains("[ModernPopPage]", Refused(rig, "answer Yes"));
            rig.Do("tap " + No(edit, "Button \"Delete Item\""), "answer Yes");
            Assert.Contains("[ModernPopPage]", Refused(rig, "answer ok"));

            rig.Do("tap CloseButton", "back", "tap Inventory");
            Refused(rig, "type EntryFullName Ri");
            rig.Do("back", "tap Pack");
            Refused(rig, "type EntryFullName Rice");
            using var db = rig.Local();
            // The local stock still holds all four items after every refused request.
            Assert.Equal(4, db.Table<inventory_main>().Count());
        }

        [Fact]
        public async Task Item_edit_changes_the_price_attaches_the_phones_picture_and_deletes_the_item_on_the_server_and_the_phone()
        {
            var png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg==");
            // The PNG is written to a temp file, and the rig is started with its path through
            // --picture.
            var picture = Path.Combine(Directory.CreateTempSubdirectory("miraVan-pic-").FullName, "item.png");
            File.WriteAllBytes(picture, png);
            await using var rig = await Rig.StartAsync("--picture", picture);
            rig.Login();
            var picker = rig.Run("tap EntryFullName");

            var edit = rig.Run("item ItemsListView " + No(picker, "Rice 1kg") + " 1");
            Assert.Contains("#PriceEntry \"1500.00\"", edit);
            // The price change asks for a confirmation and then reports its result.
            rig.Do("type PriceEntry 1650", "tap " + No(edit, "Button \"Change Price\""), "answer Yes", "answer OK");
            Assert.Contains("Rice 1kg | 1650.00", rig.Run("answer OK"));
            // The server stock shows the new price, 1650.00.
            Assert.Contains("\"Rice 1kg\",\"50\",\"1650.00\"", await rig.Get("/Stock_List.ashx?term1=" + Rig.Company));

            rig.Run("item ItemsListView " + No(picker, "Milk Tin 400g") + " 1");
            // The numbers read from the first edit popup are reused, since each item opens the
            // same popup layout.
            Assert.Contains("Record deleted", rig.Do("tap " + No(edit, "Button \"Delete Item\""), "answer Yes", "answer ok", "answer OK"));
            picker = rig.Run("answer OK");
            Assert.Contains("[GreetPage2]", picker);
            Assert.DoesNotContain("Milk Tin 400g", await rig.Get("/Stock_List.ashx?term1=" + Rig.Company));

            rig.Run("item ItemsListView " + No(picker, "Sugar 500g") + " 1");
            Assert.Contains("Image attached to item", rig.Run("tap " + No(edit, "Button \"Attach Image\"")));
            rig.Run("answer OK");

            using var db = rig.Local();
            Assert.Equal("1650.00", db.Find<inventory_main>("Rice 1kg").officer);
            Assert.Null(db.Find<inventory_main>("Milk Tin 400g"));
            var sugar = db.Find<inventory_main>("Sugar 500g");
            // The attached picture is stored both as a base64 PNG data URL and as raw bytes.
            Assert.Equal("data:image/png;base64," + Convert.ToBase64String(png), sugar.image_url);
            Assert.Equal(png, sugar.image_bytes);
        }

        [Fact]
        public async Task Packs_are_made_from_a_local_retail_item_posted_as_stock_and_listed_for_that_item()
        {
            await using var rig = await Rig.StartAsync();
            rig.Login();
            Assert.Contains("[bundle]", rig.Run("tap Pack"));

            Assert.Contains("1: Rice 1kg", rig.Run("type EntryFullName Rice"));
            Assert.Contains("#costprice \"1200.00\"", rig.Run("item AutoCompleteListView 1"));
            Assert.Contains("1: Rice 1kg", rig.Run("type raw_name Ri"));
            var form = rig.Run("item AutoCompleteListView2 1");
            // Picking the raw item fills the pack's name with " (Pack)" added and copies the raw
            // item's category.
            Assert.Contains("#description2 \"Rice 1kg (Pack)\"", form);
            Assert.Contains("#description \"Grains\"", form);
            Assert.Contains("2: Groceries", rig.Run("type description Gr"));
            // 10 × the cost price 1200 = 12,000.00.
            Assert.Contains("#unittotal \"12,000.00\"", rig.Do("item AutoCompleteListView1 1", "type unitqty 10"));
            rig.Do("type price 16000", "tap save_record");
            var packs = rig.Do("type description2 Rice Bag", "type costprice 1200", "type unitqty 5", "type price 7000", "tap save_record");
            // Rice Bag costs 5 × 1200 = 6,000.00 and lists first, since it is the newer line.
            Assert.Contains("1: 2. Rice Bag x 5 = 6,000.00", packs);
            var left = rig.Do("item MyListView 1", "answer Delete Item", "answer Yes", "answer OK");
            Assert.Contains("#MyListView 1 row", left);
            Assert.Contains("1: 1. Rice 1kg (Pack) x 10 = 12,000.00", left);
            Assert.Contains("#subtotal \"12,000.00\"", left);

            Assert.Contains("Record added succefully", rig.Run("tap Post_Inventory_Main"));
            Assert.Contains("#MyListView 0 rows", rig.Run("answer Okay"));
            // On the server the pack's name gets a number in front of it; quantity 10, sell price
            // 16000.00 and cost 1200.00 follow.
            Assert.Matches("\"\\d+Rice 1kg \\(Pack\\)\",\"10\",\"16000.00\",\"1200.00\"", await rig.Get("/Stock_List.ashx?term1=" + Rig.Company));
            using (var db = rig.Local())
            {
                var pack = db.Find<inventory_main>("Rice 1kg (Pack)");
                // The local pack row is marked cooked and keeps the received quantity and the
                // category.
                Assert.Equal(("cooked", 10, "Grains"), (pack.raw_type, pack.unityqty, pack.description));
            }

            var bundles = rig.Do("tap select_bundle", "answer OK", "answer OK");
            // The list may still be loading when the dialogs close, so Until waits for the count.
            if (!bundles.Contains("Item Count: 1"))
                bundles += rig.Until("Item Count: 1");
            Assert.Contains("[bundle_list]", bundles);
            // A row shows the pack, its quantity and the raw item it was made from.
            Assert.Matches(@"1: \d+Rice 1kg \(Pack\) \| 10 \| Rice 1kg", bundles);

            // Left while its first load still waits on a slow network, the list polls no more once that load is in.
            rig.Run("back");
            // Responses from this endpoint are delayed by six seconds.
            rig.Slow["/list_bundle.ashx"] = TimeSpan.FromSeconds(6);
            var asked = rig.Asked["/list_bundle.ashx"];
            Assert.Contains("[bundle_list]", rig.Do("tap select_bundle", "answer OK", "answer OK"));
            Assert.Contains("[bundle]", rig.Run("back"));
            rig.Run("wait 4");
            // Exactly one more request means the one slow load was the only one.
            Assert.Equal(asked + 1, rig.Asked["/list_bundle.ashx"]);

            // With the server gone the post fails and the list stays for the next try.
            rig.Do("type description2 Rice Bag", "type costprice 1200", "type unitqty 5", "type price 7000", "tap save_record");
            await rig.StopServer();
            // With the server stopped, the post shows this error instead of the success message.
            Assert.Contains("ERROR LOG NP 500317", rig.Run("tap Post_Inventory_Main"));
            var kept = rig.Run("answer OK");
            Assert.DoesNotContain("succefully", kept);
            Assert.Contains("#MyListView 1 row", kept);
        }
    }
}
