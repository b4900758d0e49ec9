/*
 * Runs a card checkout inside the page: a button hides the main layout, shows an overlay and loads
 * an HTML document whose script opens the Paystack inline checkout as soon as it loads. The script
 * reports its outcome by navigating to a success or cancel marker URL, which the Navigated handler
 * watches for. Every exit, whether by close button, success or cancel, goes through
 * ReturnToMainUI, which swaps the layouts back and blanks the WebView. The activation handler only
 * acknowledges a non-empty code.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.PlatformConfiguration;

namespace miraVan
{
    public partial class PrintingPage : ContentPage
    {
        public PrintingPage()
        {
            InitializeComponent();

            // Android specific: allow mixed content in the payment WebView
            if (Device.RuntimePlatform == "Android")
            {
                // This call is reached only on Android, so other platforms keep the WebView's
                // default mixed-content handling.
                paymentWebView.On<Android>().SetMixedContentMode(MixedContentHandling.AlwaysAllow);
            }
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            // If building the source throws after the visibility switch, the alert appears while
            // the overlay stays shown, so the close button remains the way back.
            try
            {
                // 1. Show the WebView Overlay and hide the landing UI
                MainLayout.IsVisible = false;
                WebViewOverlay.IsVisible = true;

                // 2. Inject the Paystack HTML into the WebView
                var htmlSource = new HtmlWebViewSource
                {
                    Html = GetPaystackHtml(),
                    BaseUrl = "https://standard.paystack.co"
                };

                // Assigning the source starts the load, and the page's own script then opens the
                // checkout without further calls from C#.
                paymentWebView.Source = htmlSource;
            }
            catch (Exception ex)
            {
                DisplayAlert("Error", ex.Message, "OK");
            }
        }

private void CloseWebView_Clicked(object sender, EventArgs e)
{
    // Closing manually uses the same reset as a finished or cancelled payment.
    ReturnToMainUI();
}

private void ReturnToMainUI()
{
    WebViewOverlay.IsVisible = false;
    MainLayout.IsVisible = true;
    // Replacing the source with an empty document unloads the checkout, so the next Button_Clicked
    // starts from a fresh page.
    paymentWebView.Source = new HtmlWebViewSource { Html = "<html></html>" };
}

        /// <summary>
        /// Each call builds a new reference from the current tick count. The braces are doubled
        /// because of the interpolated string, so only {reference} is substituted.
        /// </summary>
        private string GetPaystackHtml()
        {
            // Create a unique reference for the transaction
            string reference = "SOLNETO_" + DateTime.Now.Ticks.ToString();

            // Return a full HTML document
            return $@"
            <!DOCTYPE html>
            <html>
            <head>
                <meta name='viewport' content='width=device-width, initial-scale=1.0'>
                <script src='https://js.paystack.co/v1/inline.js'></script>
                <style>
                    body {{ 
                        margin: 0; padding: 0; 
                        display: flex; justify-content: center; align-items: center; 
                        height: 100vh; background-color: #ffffff; 
                    }}
                    #loader {{ font-family: sans-serif; color: #059669; font-weight: bold; }}
                </style>
            </head>
            <body>
                <div id='loader'>Loading Secure Payment...</div>
                <script>
                    window.onload = function() {{
                        payWithPaystack();
                    }};

                    function payWithPaystack() {{
                        var handler = PaystackPop.setup({{
                            key: 'pk_live_YOUR_PUBLIC_KEY',
                            email: 'customer@mail.example',
                            amount: 4900 * 100,
                            currency: 'NGN',
                            ref: '{reference}',
                            callback: function(response) {{
                                window.location.href = 'https://success.payment/' + response.reference;
                            }},
                            onClose: function() {{
                                window.location.href = 'https://cancel.payment/';
                            }}
                        }});
                        handler.openIframe();
                    }}
                </script>
            </body>
            </html>";
        }

        // Check current URL to detect successful payment
        private async void PaymentWebView_Navigated(object sender, WebNavigatedEventArgs e)
        {
            // Lowercasing lets marker URLs in any letter case match the checks below.
            string url = e.Url.ToLower();

            if (url.Contains("success.payment"))
            {
                // The layout is restored before the alert so that the alert shows over the main
                // UI.
                ReturnToMainUI();
                await DisplayAlert("Success", "Payment Successful!", "OK");
            }
            else if (url.Contains("cancel.payment"))
            {
                // Cancelling returns to the main UI without a message.
                ReturnToMainUI();
            }
        }

        private async void ActivateButton_Clicked(object sender, EventArgs e)
        {
            // Empty or whitespace-only input leaves the page unchanged.
            if (string.IsNullOrWhiteSpace(activationCodeEntry.Text)) return;

            // Only a message is shown here, and the entered code is not checked.
            await DisplayAlert("Activation", "Verifying code...", "OK");
        }

        private void Button_Clicked_1(object sender, EventArgs e)
        {
        }
    }
}
