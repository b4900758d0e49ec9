/*
 * Drives the login form on a fresh Rig, then reads the phone's own database to see what the login
 * left behind. A good login stores one user, one company and the downloaded stock. A wrong
 * password stores neither the user nor the company. Each test starts its own Rig, so no rows carry
 * over from one test to the next.
 */
using System.Linq;
using System.Threading.Tasks;
using miraVan.Models;
using Xunit;

namespace miraVan.Tests
{
    public class LoginTests
    {
        [Fact]
        public async Task Login_stores_the_user_and_company_and_downloads_the_stock()
        {
            await using var rig = await Rig.StartAsync();

            var screen = rig.Login();

            Assert.Contains("[GreetPage]", screen);
            using var db = rig.Local();
            var user = db.Table<userinfo>().Single();
            Assert.Equal((Rig.Company, Rig.User, Rig.Password), (user.companyid, user.username, user.password));
            var company = db.Table<companyinfo>().Single();
            Assert.Equal((Rig.Company, "Mira Van Foods"), (company.companyxid, company.companyx));
            var rice = db.Table<inventory_main>().Single(x => x.description2 == "Rice 1kg");
            // All four seeded stock items arrive, and the tuple checks the count, the barcode and
            // the unit quantity in one assertion.
            Assert.Equal((4, "6001002", 50), (db.Table<inventory_main>().Count(), rice.barcode, rice.unityqty));
        }

        [Fact]
        public async Task A_wrong_password_gives_the_failure_alert_and_stores_nothing()
        {
            await using var rig = await Rig.StartAsync();
            // The login is typed by hand here instead of through Rig.Login, so the expiry alert
            // and the subscription page have to be cleared first.
            rig.PastExpiry();

            var screen = rig.Do("tap MenuFrame", "type companyid " + Rig.Company, "type username " + Rig.User, "type password wrong", "tap login_button");

            Assert.Contains("Login  Not successful", screen);
            using var db = rig.Local();
            Assert.Equal(0, db.Table<userinfo>().Count());
            Assert.Equal(0, db.Table<companyinfo>().Count());
        }
    }
}
