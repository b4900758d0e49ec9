/*
 * These tests drive the app's Company screens through a rig that accepts scripted commands ("tap",
 * "type", "answer", "back") and returns the screen text as it stands. Each test starts its own rig
 * with await using, so the rig is disposed when the test ends. Results are checked three ways: on
 * screen, against the server's HTTP endpoints through rig.Get, and in the app's local database
 * from rig.Local(). Refused comes in through the static import of SavedListsTests.
 */
using System.Linq;
using System.Threading.Tasks;
using miraVan.Models;
using Xunit;
using static miraVan.Tests.SavedListsTests;

namespace miraVan.Tests
{
    public class CompanyTests
    {
        // Logs in from the sale screen again (the stock is there now, so only the sync alert comes up).
        static string Relogin(Rig rig, string user, string password) =>
            rig.Do("tap MenuFrame", "type companyid " + Rig.Company, "type username " + user, "type password " + password, "tap login_button", "answer OK");

        // Pay Now shows the payment view; its Cancel returns to the page, with no payment made.
        static void PayNowAndCancel(Rig rig)
        {
            // The payment view must replace the Pay Now button, so the button's return after
            // Cancel shows that the page was restored.
            var payment = rig.Run("tap 5");
            Assert.Contains("WebView #paymentWebView", payment);
            Assert.DoesNotContain("Pay Now", payment);
            var back = rig.Run("tap Cancel");
            Assert.Contains("Button \"Pay Now\"", back);
            Assert.DoesNotContain("Payment Successful!", back);
        }

        [Fact]
        public async Task Update_Record_sends_the_new_address_and_telephone_and_logs_in_again()
        {
            await using var rig = await Rig.StartAsync();
            rig.Login();

            // The address and telephone are edited, saved and the first alert dismissed in one
            // chain, so the returned text is the screen after that alert.
            var screen = rig.Do("tap Company", "type address 5 New Street, Lagos", "type telephone 0801234567", "tap save_record", "answer OK");

            Assert.Contains("Record Updated Successfully", screen);
            // Answering the second alert has to land on GreetPage, which is the new login that the
            // test name refers to.
            Assert.Contains("[GreetPage]", rig.Run("answer OK"));
            // The server's login endpoint is queried directly, which shows the new values were
            // stored on the server and not only on the device.
            var login = await rig.Get($"/Login1.ashx?term1={Rig.Company}&term2={Rig.User}&term3={Rig.Password}");
            Assert.Contains("\"5 New Street, Lagos\"", login);
            Assert.Contains("\"0801234567\"", login);
            using var db = rig.Local();
            var company = db.Table<companyinfo>().First();
            // The company name is compared as well, so the update must leave it unchanged while it
            // replaces the address and telephone.
            Assert.Equal(("5 New Street, Lagos", "0801234567", "Mira Van Foods"), (company.address, company.telephone, company.companyx));
        }

        [Fact]
        public async Task An_added_user_logs_in_and_a_second_add_of_the_same_name_is_refused()
        {
            await using var rig = await Rig.StartAsync();
            rig.Login();
            Assert.Contains("[AddNewUserPage]", rig.Do("tap Company", "tap add_user"));

            Assert.Contains("User added successfully!", rig.Do("type username Seller2", "type password pass22", "tap 8"));
            // The entries are not retyped, so the second tap resends the same username and must be
            // refused.
            Assert.Contains("Unable to add user.", rig.Do("answer OK", "tap 8"));

            rig.Do("answer OK", "back", "back");
            Assert.Contains("[GreetPage]", Relogin(rig, "Seller2", "pass22"));
            using var db = rig.Local();
            // Single also fails when more than one row is present, so the local table must hold
            // only the user who just logged in.
            Assert.Equal(("Seller2", "pass22"), db.Table<userinfo>().Select(x => (x.username, x.password)).Single());
        }

        [Fact]
        public async Task With_the_server_stopped_Update_Record_and_add_user_show_an_error_and_stop_the_spinner()
        {
            await using var rig = await Rig.StartAsync();
            rig.Login();
            // The server is stopped after login, so every later request fails, and each Refused
            // call must leave the same page on screen.
            await rig.StopServer();

            rig.Run("tap Company");
            Assert.Contains("[CompanyInfo]", Refused(rig, "tap save_record"));
            rig.Do("tap add_user", "type username Seller2", "type password pass22");
            Assert.Contains("[AddNewUserPage]", Refused(rig, "tap 8"));
        }

        [Fact]
        public async Task Change_Password_shows_the_server_answer_and_the_new_password_logs_in()
        {
            await using var rig = await Rig.StartAsync();
            rig.Login();
            Assert.Contains("[ChangePasswordPage]", rig.Do("tap Company", "tap add_user", "tap 9"));

            // With all entries still blank, the first tap must give the fill-in message.
            Assert.Contains("\"Please fill in all fields.\"", rig.Run("tap 5"));
            Assert.Contains("\"The old password is not correct.\"",
                rig.Do("type UsernameEntry Seller1", "type OldPasswordEntry wrong", "type NewPasswordEntry fresh77", "tap 5"));
            // Only the old password is retyped; the username and new password keep the values
            // entered for the failed attempt.
            Assert.Contains("\"Password changed.\"", rig.Do("type OldPasswordEntry seller123", "tap 5"));

            rig.Do("back", "back", "back");
            // Logging in with the new password proves the change reached the server, and the
            // Single check below proves only that user is kept locally.
            Assert.Contains("[GreetPage]", Relogin(rig, "Seller1", "fresh77"));
            using var db = rig.Local();
            Assert.Equal("Seller1", db.Table<userinfo>().Single().username);
        }

        [Fact]
        public async Task User_List_shows_the_local_users_and_Delete_deletes_them()
        {
            await using var rig = await Rig.StartAsync();
            rig.Login();

            Assert.Contains("1: Administrator | 1001 |", rig.Do("tap Company", "tap add_user", "tap 10"));
            var screen = rig.Run("tap 3");

            // Deleting has to clear both the list on screen and the local userinfo table.
            Assert.Contains("Delete all: All users deleted", screen);
            Assert.Contains("#MyListView 0 rows", rig.Run("answer OK"));
            using var db = rig.Local();
            Assert.Equal(0, db.Table<userinfo>().Count());
        }

        [Fact]
        public async Task The_subscription_page_shows_the_payment_view_and_Cancel_returns_with_nothing_paid()
        {
            await using var rig = await Rig.StartAsync();

            // From the expiry check, then from Company's Renew License.
            Assert.Contains("[PrintingPage] \"Subscription\"", rig.Run("answer OK"));
            PayNowAndCancel(rig);
            rig.Run("back");
            Relogin(rig, Rig.User, Rig.Password);
            Assert.Contains("[PrintingPage] \"Subscription\"", rig.Do("answer OK", "tap Company", "tap Renewal"));
            PayNowAndCancel(rig);

            // After two cancelled payments the server must still report the company as expired,
            // which shows that no payment was booked.
            Assert.Contains("\"expiry\":true", await rig.Get("/CheckCompanyExpiry.ashx?companyId=" + Rig.Company));
        }
    }
}
