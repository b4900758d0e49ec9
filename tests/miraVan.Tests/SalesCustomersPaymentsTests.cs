/*
 * Covers the sales list with its receipts and end of day, the customer list, the discount and
 * pay-later pages, and the payments pages. Each test mixes commands at the phone with queries at
 * the server. ServerHas polls the server because the phone uploads on its own timers. Today and
 * Refused come from SavedListsTests through the static import.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Xunit;
using static miraVan.Tests.SavedListsTests;

namespace miraVan.Tests
{
    // The sales list and its receipts, customers, discount and pay later, and the customers' payments.
    public class SalesCustomersPaymentsTests
    {
        [Fact]
        public async Task Sales_list_searches_prints_opens_and_reprints_a_receipt_and_ends_the_day()
        {
            await using var rig = await Rig.StartAsync();
            rig.Login();
            // Two rice lines of 1,500 each make the 3,000.00 sale that the list, the summary and
            // the receipt all show.
            rig.Sell(3);
            rig.Sell(3);
            rig.Do("tap PayCashContainer", "answer BlueTooth Printer", "tap No");
            string sales = $"/listsales.ashx?term1=1001&startDate={Today}&endDate={Today}";
            // The sales answer is read as a string array, and its sixth entry is used as the
            // invoice number for every later match.
            string invoice = JsonSerializer.Deserialize<string[]>(await rig.ServerHas(sales, "3000.00"))[5];
            string tomorrow = DateTime.Today.AddDays(1).ToString("yyyy-MM-dd");

            // The list fills in the background, so Until keeps the phone running until the invoice
            // shows up.
            var list = rig.Run("tap saleslist") + rig.Until(invoice);
            Assert.Contains("1: " + Today + " | General Customer | " + invoice + " | 3000.00", list);
            Assert.Contains("Total Paid: 3,000.00", list);
            // A range with no sales empties the list at the next refresh; search results keep their own total.
            var empty = rig.Do("pick startDate " + tomorrow, "show");
            Assert.Contains("#MyListView 0 rows", empty);
            Assert.Contains("Total Paid: 0.00", empty);
            // Searching with tomorrow still picked finds nothing.
            Assert.Contains("0 rows", rig.Do("tap Search", "show"));
            Assert.Contains(invoice, rig.Do("pick startDate " + Today, "tap Search"));
            var searched = rig.Do("pick startDate " + tomorrow, "show");
            Assert.Contains(invoice, searched);
            Assert.Contains("Total Paid: 3,000.00", searched);
            // The date goes back to today so that the printed summary covers the sale.
            rig.Run("pick startDate " + Today);
            var summary = rig.Do("tap print_button", "answer BlueTooth Printer");
            Assert.Contains("SALES SUMMARY REPORT", summary);
            // Both rice lines are folded into one entry: quantity 2, total 3000.00.
            Assert.Contains("Rice 1kg\nQty : 2\nTotal : 3000.00", summary);
            Assert.Contains("Sales Count: 1\nGRAND TOTAL: 3000.00", summary);
            // Choosing No Printer skips printing, so the marker line is absent.
            Assert.DoesNotContain("--- printed on", rig.Do("tap print_button", "answer No Printer"));

            var receipt = rig.Run("item MyListView 1");
            Assert.Contains("[sales_recall]", receipt);
            Assert.Contains("#invoiceno \"" + invoice + "\"", receipt);
            // The reopened receipt keeps the two sale lines apart instead of merging them.
            Assert.Contains("1: 1 | Rice 1kg | 1500.00\n         2: 1 | Rice 1kg | 1500.00", receipt);
            var reprint = rig.Do("tap print_button", "answer BlueTooth Printer");
            // The printed invoice number is shortened to its first four and last four characters
            // around an ellipsis.
            Assert.Contains("Invoice No: " + invoice.Substring(0, 4) + "..." + invoice.Substring(invoice.Length - 4), reprint);
            Assert.Contains("1   Rice 1kg   1500.00\n1   Rice 1kg   1500.00\n--------------------------------\nTOTAL: 3000.00", reprint);
            Assert.Contains("[sales_list]", reprint);

            Assert.Contains("Sales Ended Successfully", rig.Run("tap end_sales"));
            Assert.Contains("1: " + Today + " | General Customer | " + invoice, rig.Run("answer OK"));
            // After end of day the server lists the sale as Ended with nothing outstanding.
            Assert.Contains("\"" + invoice + "\",\"3000.00\",\"0.00\",\"Ended\"", await rig.Get(sales));
        }

        [Fact]
        public async Task With_the_server_stopped_the_sales_payments_and_customers_show_an_error_and_stop_the_spinner()
        {
            await using var rig = await Rig.StartAsync();
            rig.Login();
            rig.Sell(3);
            rig.Do("tap PayCashContainer", "answer BlueTooth Printer", "tap No");
            // One rice sale at 1,500, so the poll waits for 1500.00.
            string invoice = JsonSerializer.Deserialize<string[]>(await rig.ServerHas($"/listsales.ashx?term1=1001&startDate={Today}&endDate={Today}", "1500.00"))[5];
            Assert.Contains("1: Ada Stores", rig.Run("tap Payment"));
            // Close X on the payments opens a sale screen above them, and from there the sales list.
            Assert.Contains(invoice, rig.Do("tap closebtn", "tap saleslist") + rig.Until(invoice));
            await rig.StopServer();

            // From here each step goes through Refused, which expects the Error alert, no crash
            // and a stopped spinner. The plain steps in between only move between pages.
            Assert.Contains("[sales_recall]", Refused(rig, "item MyListView 1"));
            rig.Run("tap menu");
            Refused(rig, "tap Search");
            rig.Run("back");
            Assert.Contains("[Payment]", Refused(rig, "back"));
            Assert.Contains("[payment_details]", Refused(rig, "item MyListView 1"));
            rig.Do("tap closebtn", "answer OK", "back");
            Assert.Contains("[customer_list]", Refused(rig, "tap Customer"));
        }

        [Fact]
        public async Task Customers_are_listed_a_new_one_is_saved_on_the_server_and_a_pick_sets_the_sales_customer()
        {
            await using var rig = await Rig.StartAsync();
            rig.Login();

            var customers = rig.Run("tap Customer");
            // The seed holds one customer, Ada Stores, with a zero balance.
            Assert.Contains("1: C001 | Ada Stores | 0.00", customers);
            Assert.Contains("Total Balance: 0.00", customers);
            Assert.Contains("[New_Customer]", rig.Run("tap 7"));
            // Only the name and the opening balance are typed, so the page fills in the rest and
            // says so before it saves.
            Assert.Contains("Defaults have been applied", rig.Do("type customer_name Bola Kiosk", "type running_balance 500", "tap save_record"));
            Assert.Contains("A new customer has been added successfully", rig.Run("answer OK"));
            customers = rig.Run("answer OK");
            // The new customer gets ID 001 and adds its 500 to the total balance.
            Assert.Contains("2: Customer ID: 001 | Bola Kiosk | 500.00", customers);
            Assert.Contains("Total Balance: 500.00", customers);
            Assert.Contains("\"Bola Kiosk\",\"500.00\"", await rig.Get("/customer_list.ashx?term=1001"));

            // Picking a customer returns to the sale screen, and the discount page then shows that
            // customer with their balance.
            Assert.Contains("[GreetPage]", rig.Run("item MyListView 2"));
            var discount = rig.Run("tap Discount");
            Assert.Contains("#customername \"Bola Kiosk\"", discount);
            Assert.Contains("#previous_balance \"500.00\"", discount);
        }

        [Fact]
        public async Task Discount_and_pay_later_give_the_balance_and_return_with_the_method_or_without()
        {
            await using var rig = await Rig.StartAsync();
            rig.Login();
            rig.Sell(3);

            var discount = rig.Run("tap Discount");
            Assert.Contains("Total Payable: 1,500.00", discount);
            Assert.Contains("#customername \"General Customer\"", discount);
            Assert.Contains("#customername \"Ada Stores\"", rig.Do("tap 4", "item MyListView 1"));
            // One rice at 1,500 less 100 paid leaves 1,400, and with no previous balance the total
            // balance is the same.
            discount = rig.Run("type txtamount_paid 100");
            Assert.Contains("#current_balance \"1,400.00\"", discount);
            Assert.Contains("#total_balance \"1,400.00\"", discount);
            Assert.Contains("[GreetPage]", rig.Run("tap pay_posp"));
            // The sale goes with the choice made: Ada Stores pays 1,400 of 1,500 later.
            rig.Do("tap PayCashContainer", "answer OK", "answer BlueTooth Printer", "tap No");
            // The server's payment row carries the customer, 1,400 due, 1,500 payable and 100
            // paid.
            Assert.Contains("\"Ada Stores\",\"1\",\"1400.00\",\"1500.00\",\"100.00\"", await rig.ServerHas("/Payment.ashx?term1=1001", "1400.00"));

            rig.Sell(4);
            rig.Run("tap Menu");
            var payLater = rig.Run("tap 12");
            Assert.Contains("[Pay_later]", payLater);
            Assert.Contains("Total Payable: 800.00", payLater);
            // Sugar at 800 with 300 paid, but no customer picked yet, so the page asks for one
            // first.
            Assert.Contains("Select Customer", rig.Do("type txtamount_paid 300", "tap pay_cashp"));
            // After the alert the balance still shows 800 less 300.
            Assert.Contains("#current_balance \"500.00\"", rig.Run("answer OK"));
            Assert.Contains("[MenuPage]", rig.Run("tap closebtn"));
        }

        [Fact]
        public async Task Payments_list_each_customers_balance_and_a_tap_shows_the_customers_invoices()
        {
            // The two posts stand in for another phone of the company. The arrangement comes first
            // and then the payment built from it. EnsureSuccessStatusCode stops the test at once
            // if either post is refused.
            await using var rig = await Rig.StartAsync();
            // A pay-later sale made on another phone of the company: 400 paid of 1,000.
            foreach (var (path, body) in new[]
            {
                ("/update_arrangement.asmx/updatearrangement", "{\"users\":\"Seller1\",\"companyxid\":\"1001\",\"invoiceno\":\"5001-1001-1\",\"totalpaid\":\"400\",\"totalpayable\":\"1000\",\"clientname\":\"Ada Stores\"}"),
                ("/insert_into_payment_from_arrangement.asmx/Insertpay", "{\"users\":\"Seller1\",\"companyxid\":\"1001\"}"),
            })
                (await rig.Http.PostAsync(path, new StringContent(body, Encoding.UTF8, "application/json"))).EnsureSuccessStatusCode();
            rig.Login();

            var payments = rig.Run("tap Payment");
            // The columns are payable, paid and balance: 1,000 less 400 leaves 600.
            Assert.Contains("1: Ada Stores | 1000.00 | 400.00 | 600.00", payments);
            Assert.Contains("#txttotalBalance \"600.00\"", payments);
            var details = rig.Run("item MyListView 1");
            Assert.Contains("[payment_details]", details);
            Assert.Contains("1: 5001-1001-1 | 1000.00 | 400.00 | 600.00", details);
            Assert.Contains("#txttotalBalance \"600.00\"", details);

            // A picked invoice hands its customer back to the next sale.
            Assert.Contains("[Payment]", rig.Run("item MyListView 1"));
            rig.Run("tap closebtn");
            rig.Sell(3);
            // The receipt prints the customer handed over from the payments pages, in capitals.
            Assert.Contains("Customer   : ADA STORES", rig.Do("tap PayCashContainer", "answer BlueTooth Printer"));
        }
    }
}
