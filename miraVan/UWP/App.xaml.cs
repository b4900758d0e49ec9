/*
 * Starts the UWP host. Launch initializes Xamarin.Forms, shows an extended splash screen unless
 * the app was already running, and attaches a drill-in entrance transition to the window's root
 * frame. Suspension takes a deferral and completes it at once, so no work runs in between.
 */
using System;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.ApplicationModel;
using Windows.ApplicationModel.Activation;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;
namespace miraVan.UWP
{
/// <summary>
/// Provides application-specific behavior to supplement the default Application class.
/// </summary>
public partial class App : Windows.UI.Xaml.Application
{
public App()
{
this.Suspending += this.OnAppSuspend;
this.InitializeComponent();
}
protected override void OnLaunched(LaunchActivatedEventArgs e)
{
this.OnNormalLaunch(e);
}
private void OnNormalLaunch(IActivatedEventArgs e)
{
// Forms.Init must come before any Xamarin.Forms page is created, so it runs before the frame and
// splash are built.
global::Xamarin.Forms.Forms.Init(e);
var frame = this.BuildFrame(e);
if (e.PreviousExecutionState != ApplicationExecutionState.Running)
{
// True only when the system terminated the previous run; the splash screen receives this flag.
bool loadState = (e.PreviousExecutionState == ApplicationExecutionState.Terminated);
ExtendedSplash extendedSplash = new ExtendedSplash(e.SplashScreen, loadState);
frame.Content = extendedSplash;
Window.Current.Content = frame;
}
Windows.UI.Xaml.Media.Animation.DrillInThemeAnimation transition = new Windows.UI.Xaml.Media.Animation.DrillInThemeAnimation();
transition.EntranceTarget = frame.Content as FrameworkElement;
Frame root = Window.Current.Content as Frame;
// When the window content is not a Frame, no transition is attached.
if (root == null)
{
return;
}
root.ContentTransitions = new Windows.UI.Xaml.Media.Animation.TransitionCollection { transition };
}
private void OnAppSuspend(Object sender, SuspendingEventArgs e)
{
var deferral = e.SuspendingOperation.GetDeferral();
deferral.Complete();
}
}
}
