// Stand-in for the rest of the miraVan Android head: it applies the host's options to the app's settings (server
// address, data folder, the phone's photo), registers the device services a head gives the app through
// DependencyService (printer, location settings, language), and creates the app. The only file besides
// Printer.cs that names the app's types.
using System;
using System.Globalization;
using System.Threading;
using Xamarin.Forms;

namespace PhoneHost
{
    static class AppSide
    {
        public static void Prepare(PhoneOptions options, Action<string> print)
        {
            miraVan.CompanyInfoClass.server_url = options.Server;
            miraVan.SQLite.SQLiteDb.Folder = options.Data;
            Xamarin.Essentials.MediaPicker.PhotoPath = options.Picture;
            DependencyService.RegisterSingleton<miraVan.IBluetoothPrinterService>(new PrinterStandIn(options.Printers, print));
            DependencyService.RegisterSingleton<miraVan.ILocationSettingsService>(new LocationSettings(print));
            DependencyService.RegisterSingleton<miraVan.Services.ILocalize>(new Localize(print));
        }

        public static Application CreateApp() => new miraVan.App();
    }

    // The phone's location settings screen: the host only says it would open.
    sealed class LocationSettings : miraVan.ILocationSettingsService
    {
        readonly Action<string> print;
        public LocationSettings(Action<string> print) => this.print = print;
        public void OpenLocationSettings() => print("(the phone opens its location settings)");
    }

    // The phone's language switch: sets the calling (UI) thread's culture, as the Android head does.
    sealed class Localize : miraVan.Services.ILocalize
    {
        readonly Action<string> print;
        public Localize(Action<string> print) => this.print = print;

        public void SetLanguage(CultureInfo ci)
        {
            if (ci == null)
            {
                print("(the phone keeps its language)");
                return;
            }
            Thread.CurrentThread.CurrentCulture = ci;
            Thread.CurrentThread.CurrentUICulture = ci;
            print($"(the phone's language is now {ci.Name})");
        }
    }
}
