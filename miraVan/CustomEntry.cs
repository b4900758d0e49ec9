/*
 * An empty subclass of the Xamarin.Forms Entry text box that adds no behaviour.
 */
using Xamarin.Forms;

namespace miraVan
{
    public class CustomEntry : Entry
    {
    }
}
