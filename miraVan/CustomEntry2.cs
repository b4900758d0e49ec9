/*
 * An empty Entry subclass, a type separate from CustomEntry and CustomEntry3.
 */
using Xamarin.Forms;

namespace miraVan
{
    public class CustomEntry2 : Entry
    {
    }
}
