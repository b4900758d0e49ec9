using Rg.Plugins.Popup.Pages;
using System;
using Xamarin.Forms;

namespace miraVan.Views
{
    public partial class PopupPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        public PopupPage()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception e) { }
        }

        protected async override void OnAppearingAnimationEnd()
        {
            base.OnAppearingAnimationEnd();
        }

        /// <summary>
        /// After the disappearing animation ends, the top popup is popped from the stack.
        /// </summary>
        protected async override void OnDisappearingAnimationEnd()
        {
           await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
        }

        void OnClosePopupTapped(object sender, System.EventArgs e)
        {
            // The removal task is not awaited, so this handler returns before the popup is gone.
            Rg.Plugins.Popup.Services.PopupNavigation.Instance.RemovePageAsync(this);
        }
    }
}
