using miraVan.Global;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace miraVan;

public partial class App : Application
{
    public App()
    {
        InitializeComponent();

        // AppShell is the root page for the whole app, so all navigation starts from it.
        MainPage = new AppShell();
    }

    protected override void OnStart()
    {
        // Stores the display orientation once at start-up; later rotations do not update it.
        AppOrientation.Orientation = DeviceDisplay.MainDisplayInfo.Orientation.ToString();
    }

    protected override void OnSleep()
    {
    }

    protected override void OnResume()
    {
    }
}
