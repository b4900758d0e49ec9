/*
 * Xamarin.Forms page whose constructor only builds its layout from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace miraVan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class edit_item : ContentPage
    {
        public edit_item()
        {
            // Creates the XAML-declared controls, so code touching them must follow this call.
            InitializeComponent();
        }
    }
}
