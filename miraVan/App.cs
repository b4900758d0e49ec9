/*
 * Records the main display's orientation, as text, in AppOrientation when the app starts.
 */
using miraVan.Global;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace miraVan;

public partial class App : Application
{
    protected override void OnStart()
    {
        AppOrientation.Orientation = DeviceDisplay.MainDisplayInfo.Orientation.ToString();
    }
}
