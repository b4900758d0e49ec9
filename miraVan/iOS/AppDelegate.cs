using System.Linq;

using Foundation;
using UIKit;
using Xamarin.Forms;

namespace miraVan.iOS
{
    // The UIApplicationDelegate for the application. This class is responsible for launching the
    // User Interface of the application, as well as listening (and optionally responding) to application events from iOS.
    [Register("AppDelegate")]
    public class AppDelegate : global::Xamarin.Forms.Platform.iOS.FormsApplicationDelegate
    {
        public static UIWindow MainWindow;

        public override bool FinishedLaunching(UIApplication app, NSDictionary options)
        {
            // Forms must be initialised before the shared app is loaded.
            global::Xamarin.Forms.Forms.Init();
            LoadApplication(new miraVan.App());

            // The base call runs last so the window is created for the app that was just loaded.
            return base.FinishedLaunching(app, options);
        }

        public override bool ContinueUserActivity(UIApplication application, NSUserActivity userActivity, UIApplicationRestorationHandler completionHandler)
        {
            // Get active ViewController and disable state restoration
            var vc = Xamarin.Essentials.Platform.GetCurrentUIViewController();
            // Clearing the identifier keeps this controller out of state restoration once a user
            // activity is being continued.
            vc.RestorationIdentifier = null;

            Xamarin.Essentials.Platform.ContinueUserActivity(application, userActivity, completionHandler);

            return true;
        }

        public override bool OpenUrl(UIApplication app, NSUrl url, NSDictionary options)
        {
            // Passes the URL to Xamarin.Essentials and always reports it as handled.
            Xamarin.Essentials.Platform.OpenUrl(app, url, options);
            return (true);
        }


    }
}
