/*
 * An empty Entry subclass, a type separate from CustomEntry and CustomEntry2.
 */
using Xamarin.Forms;

namespace miraVan
{
    public class CustomEntry3 : Entry
    {
    }
}
