/*
 * Reopens the graph page after iOS state restoration. DecodeRestorableState reads the saved plot
 * type and sets flags, and the first ViewDidAppear afterwards presents a GraphPage converted to a
 * native controller. The class also forwards handleOpenURL calls to Xamarin.Essentials and offers
 * a static helper that shows an alert over the key window's root controller.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using Foundation;
using UIKit;
using Xamarin.Forms.Platform.iOS;
using miraVan.Views;
using Xamarin.Forms;

namespace miraVan.iOS
{
    /// <summary>
    /// ref. <see langword="https://stackoverflow.com/questions/66997251/how-to-implement-state-restoration-in-ios-xamarin-forms/66997252?noredirect=1#comment118573059_66997252"/>
    /// </summary>
    public partial class ViewController : UIViewController
    {
        UIWindow window;

        /// <summary>
        /// Both flags are set only by DecodeRestorableState, and only when the restored plot type
        /// is Main.
        /// </summary>
        public bool ReopenWhenAppForeground = false;
        public bool ReopenWhenFirstViewAppear = false;
        GraphPage graphPage = null;

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            // Perform any additional setup after loading the view, typically from a nib.
           
        }
        public override void DidReceiveMemoryWarning()
        {
            base.DidReceiveMemoryWarning();
            // Release any cached data, images, etc that aren't in use.
        }
        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);

            if (ReopenWhenFirstViewAppear)
            {
                // Cleared first, so later appearances of this controller do not present the page
                // again.
                ReopenWhenFirstViewAppear = false;
                window = new UIWindow();
                graphPage = new GraphPage();
                // The Forms page is wrapped in a native controller, which is presented unanimated
                // from this controller.
                window.RootViewController = graphPage.CreateViewController();
                this.PresentViewController(window.RootViewController,false,null);
            }

        }

        /// <summary>
        /// Exported under the Objective-C selector handleOpenURL: so the runtime can call it. The
        /// URL goes to Xamarin.Essentials with no options, and true is always returned.
        /// </summary>
        [Foundation.Export (@"handleOpenURL:")]
        public static bool HandleOpenUrl (UIApplication app, NSUrl url)
        {
            Xamarin.Essentials.Platform.OpenUrl(app, url, null);
            return (true);
        }

        public override void DecodeRestorableState(NSCoder coder)
        {
            base.DecodeRestorableState(coder);

            // The null-conditional keeps a missing key from throwing, and any value other than
            // Main leaves the flags as they were.
            string currentPlotType = coder.DecodeObject("currentPlot-Type")?.ToString();
            if (currentPlotType == "Main")
            {
                ReopenWhenAppForeground = true;
                ReopenWhenFirstViewAppear = true;
            }
        }
        public static async Task<bool> Alert(string message, string messageformat)
        {
            // iPad support ref. https://stackoverflow.com/questions/38639105/uialertcontroller-not-showing-on-ipad-pro/38650229
            UIAlertController alert = UIAlertController.Create(message, "", UIAlertControllerStyle.Alert);
            // An alert-style controller has no popover controller; the anchor is set only when there
            // is one.
            if (alert.PopoverPresentationController != null)
            {
                alert.PopoverPresentationController.SourceRect = new CoreGraphics.CGRect(0, 0, 0, 0);
                alert.PopoverPresentationController.PermittedArrowDirections = UIPopoverArrowDirection.Up;
            }
            
            UIViewController viewController = UIApplication.SharedApplication.KeyWindow.RootViewController;
            if (alert.PopoverPresentationController != null)
                alert.PopoverPresentationController.SourceView = viewController.View;

            // OK calls DismissViewController on the root controller without animation, then drops
            // the captured reference.
            UIAlertAction okAction = UIAlertAction.Create("OK", UIAlertActionStyle.Default, (obj)=>
            {
                viewController.DismissViewController(false, null);
                viewController = null;
            });
            alert.AddAction(okAction);
            // A second button is added only when messageformat is exactly Cancel, and its handler
            // dismisses with animation.
            if (messageformat == "Cancel")
            {
                    UIAlertAction CancelAction = UIAlertAction.Create("不儲存離開", UIAlertActionStyle.Default, (obj)=>
                {
                    viewController.DismissViewController(true, null);
                });
                alert.AddAction(CancelAction);
            }

            viewController.PresentViewController(alert, true, null);



            // Nothing is awaited, so true comes back as soon as the alert is presented, before the
            // user picks any button.
            return true;
        }
    }
}
