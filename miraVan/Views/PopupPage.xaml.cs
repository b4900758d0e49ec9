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
        /// The disappearing animation runs while this popup is already being removed, so nothing
        /// more is popped here.
        /// </summary>
        protected async override void OnDisappearingAnimationEnd()
        {
            base.OnDisappearingAnimationEnd();
        }

        void OnClosePopupTapped(object sender, EventArgs e)
        {
            // The removal task is not awaited, so this handler returns before the popup is gone.
            Rg.Plugins.Popup.Services.PopupNavigation.Instance.RemovePageAsync(this);
        }
    }
}
