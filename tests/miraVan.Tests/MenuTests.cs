using System.Threading.Tasks;
using Xunit;

namespace miraVan.Tests
{
    public class MenuTests
    {
        [Fact]
        public async Task Each_menu_tile_opens_its_page_and_Logout_opens_the_login_page()
        {
            await using var rig = await Rig.StartAsync();
            rig.Login();
            Assert.Contains("[MenuPage]", rig.Run("tap Menu"));

            // The tiles by the number show gives them: New Sales, Save List, Payment, Pay Later, Edit Item (closed by its
            // own Close Page, which pops a modal), Discount, Company, Inventory, Stock List, Sales List (last: its auto
            // refresh keeps the phone busy).
            foreach (var (tile, page, close) in new[] { (4, "[GreetPage]", "back"), (8, "[Save_List]", "back"), (9, "[Payment]", "back"),
                (12, "[Pay_later]", "back"), (18, "[inventory_recall]", "tap menu"), (21, "[Discount]", "back"), (24, "[CompanyInfo]", "back"),
                (27, "[inventory]", "back"), (30, "[Stock_List]", "back"), (15, "[sales_list]", "back") })
            {
                Assert.Contains(page, rig.Run("tap " + tile));
                Assert.Contains("[MenuPage]", rig.Run(close));
            }

            Assert.Contains("[login_main]", rig.Run("tap Logout"));
        }
    }
}
