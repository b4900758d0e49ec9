/*
 * RoutingEffect resolving to the platform effect registered as PlainEntryGroup.PlainEntryEffect.
 */
using Xamarin.Forms;

namespace miraVan.Effects
{
    public class PlainEntry : RoutingEffect
    {
        public PlainEntry() : base("PlainEntryGroup.PlainEntryEffect")
        {

        }
    }
}
