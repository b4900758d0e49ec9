/*
 * Starts the app through the test rig, checks the first screen and the local SQLite tables, then
 * navigates to the menu and back.
 */
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace miraVan.Tests
{
    public class StartTests
    {
        [Fact]
        public async Task App_starts_on_the_sale_screen_inside_the_navigation_page_with_its_tables()
        {
            // Await using disposes the rig asynchronously when the test ends, even when an
            // assertion fails.
            await using var rig = await Rig.StartAsync();

            Assert.Contains("[GreetPage]", rig.Started);
            Assert.Contains("Button #EntryFullName \"Search\"", rig.Started);
            Assert.Contains("Button #PayCashContainer \"Pay Cash\"", rig.Started);
            using (var db = rig.Local())
            {
                // sqlite_master lists schema objects; the type filter keeps only tables, leaving
                // out indexes and views.
                var tables = db.QueryScalars<string>("SELECT name FROM sqlite_master WHERE type = 'table'");
                foreach (var table in new[] { "inventory_main", "StaffTable", "StaffTable_save", "companyinfo", "DeviceInfo", "userinfo",
                    "PrinterTable", "pelvatra_acct_arrangement", "pelvatra_acct_arrangement2", "pelvatra_acct_arrangement_save" })
                    Assert.Contains(table, tables);
            }

            rig.PastExpiry();
            // Runs after PastExpiry; back must then return to GreetPage, so the menu opens above
            // it.
            Assert.Contains("[MenuPage]", rig.Run("tap Menu"));
            Assert.Contains("[GreetPage]", rig.Run("back"));
        }
    }
}
