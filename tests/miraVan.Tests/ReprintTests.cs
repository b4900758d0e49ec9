/*
 * Checks that the paper size picked in the reprint popup is written to the phone's PrinterTable
 * and sets the width of the next receipt. The first sale prints with the wider rule. Each radio is
 * then toggled in turn and followed by a fresh sale.
 */
using System.Linq;
using System.Threading.Tasks;
using miraVan.Models;
using Xunit;

namespace miraVan.Tests
{
    public class ReprintTests
    {
        /// <summary>
        /// Each rule keeps its surrounding newlines, so the shorter rule cannot be found inside the
        /// longer one.
        /// </summary>
        const string Rule58 = "\n================================\n", Rule80 = "\n================================================\n";

        [Fact]
        public async Task The_paper_size_chosen_in_the_reprint_popup_is_saved_and_lays_out_the_next_receipt()
        {
            await using var rig = await Rig.StartAsync();
            rig.Login();

            var receipt = rig.Do("type barcode 6001002", "tap Go", "tap PayCashContainer", "answer BlueTooth Printer").Replace("\r", "");
            Assert.Contains(Rule80, receipt);
            Assert.Contains("[ReprintPopup]", receipt);

            // 58mm goes first, so the 80mm pass shows that the setting switches back and not just
            // that it starts wide.
            foreach (var (radio, paper, rule, other) in new[] { ("Radio58mm", "58mm", Rule58, Rule80), ("Radio80mm", "80mm", Rule80, Rule58) })
            {
                Assert.Contains($"#{radio} (o)", rig.Run("toggle " + radio));
                using (var db = rig.Local())
                    Assert.Equal(paper, db.Table<PrinterTable>().Single(x => x.paperdescription == "set_printer").papertype);

                // Tap No dismisses the open popup before the next sale is rung up.
                receipt = rig.Do("tap No", "type barcode 6001003", "tap Go", "tap PayCashContainer").Replace("\r", "");
                Assert.Contains("--- printed on BlueTooth Printer ---", receipt);
                Assert.Contains(rule, receipt);
                Assert.DoesNotContain(other, receipt);
            }
        }
    }
}
