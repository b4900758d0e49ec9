/*
 * Shows a popup whose description text is fetched by file name in the background. It also scrolls
 * a shared view to its bottom whenever ScrollToEnd fires.
 */
using miraVan.Services;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace miraVan.Views
{
    public partial class PopResultPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        string filename;

        /// <summary>
        /// 移動timer訂閱事件
        /// </summary>
        public static void ReadyToScroll()
        {
            // Each call adds one more subscription, so calling it twice scrolls twice per trigger.
            ScrollToEnd.OnTriggered += ScrollToEnd_OnTriggered;
        }

        private static void ScrollToEnd_OnTriggered(Task obj)
        {
            if(ScrollToEnd.view != null)
                ScrollToEnd.view.ScrollToAsync(0, ScrollToEnd.view.ContentSize.Height, true);
        }

        public PopResultPage(string filename)
        {
            try
            {
                InitializeComponent();
                this.BindingContext = new Model.PopupPageModel(null);
                this.filename = filename;

                // The fetch runs off the UI thread. The result and the offline alert are both
                // posted back to the main thread, where Xamarin.Forms controls must be touched.
                Task.Run(async () =>
                {
                    if(HttpService.IsConnected())
                    {
                        var text = await HttpService.GetAsync("Ext", filename);
                        Device.BeginInvokeOnMainThread(() => DescriptionData.Text = text);
                    }
                    else Device.BeginInvokeOnMainThread(() => Application.Current.MainPage.DisplayAlert("", miraVan.Resx.AppResources.NotConnectedMessage, "OK"));
                });
            }
            catch (Exception e) { }
        }
    }
}
