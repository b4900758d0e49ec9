/*
 * A modal page for choosing how a sale is paid. Each button handler first checks that this page is
 * still the top modal. It then writes a payment type and a print request into EnterList_Class,
 * pops the page and completes pageClosedTaskCompletionSource with true. Cash, Bank Transfer, Pay
 * POS, USSD and Cheque set "Print", while Paylater and Close set "Done". The fields are written
 * before the pop, so they already hold the choice when the page closes.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

using Xamarin.Forms;
using SQLite;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Newtonsoft.Json;

namespace miraVan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Sales_pay : ContentPage
    {
        /// <summary>
        /// Completed with true by whichever handler closes the page. A TaskCompletionSource accepts
        /// SetResult only once, so only one handler may reach that call.
        /// </summary>
        TaskCompletionSource<bool> pageClosedTaskCompletionSource = new TaskCompletionSource<bool>();
        public Sales_pay()
        {
            
            InitializeComponent();
        }

       

        private async void pay_cash_Clicked(object sender, EventArgs e)
        {
            // Returns when another page is on top or this page has already left the modal stack. A
            // tap after the pop then changes neither field nor completes the source a second time.
            if (Navigation.ModalStack.LastOrDefault() != this) return;
            
            EnterList_Class.paymenttype = "Cash";
            EnterList_Class.print_request = "Print";

            // The page is popped before the source completes, so anything awaiting the task
            // resumes only after this page is off the modal stack.
            await Navigation.PopModalAsync();
            // Inform caller that the Page is being closed. 
            pageClosedTaskCompletionSource.SetResult(true);


        }
        private async void bank_transfer_Clicked(object sender, EventArgs e)
        {
            if (Navigation.ModalStack.LastOrDefault() != this) return;
           
            EnterList_Class.paymenttype = "Bank Transfer";
            EnterList_Class.print_request = "Print";

            await Navigation.PopModalAsync();
            // Inform caller that the Page is being closed. 
            pageClosedTaskCompletionSource.SetResult(true);


        }
        private async void pay_pos_Clicked(object sender, EventArgs e)
        {
            if (Navigation.ModalStack.LastOrDefault() != this) return;
           
            EnterList_Class.paymenttype = "Pay POS";
            EnterList_Class.print_request = "Print";

            await Navigation.PopModalAsync();
            // Inform caller that the Page is being closed. 
            pageClosedTaskCompletionSource.SetResult(true);


        }

        private async void USSD_Clicked(object sender, EventArgs e)
        {
            if (Navigation.ModalStack.LastOrDefault() != this) return;
            EnterList_Class.paymenttype = "USSD";
            EnterList_Class.print_request = "Print";

            await Navigation.PopModalAsync();
            // Inform caller that the Page is being closed. 
            pageClosedTaskCompletionSource.SetResult(true);
        }

        private async void cheque_Clicked(object sender, EventArgs e)
        {
            if (Navigation.ModalStack.LastOrDefault() != this) return;
            EnterList_Class.paymenttype = "Cheque";
            EnterList_Class.print_request = "Print";

            await Navigation.PopModalAsync();
            // Inform caller that the Page is being closed. 
            pageClosedTaskCompletionSource.SetResult(true);
        }

        private async void paylater_Clicked(object sender, EventArgs e)
        {
            if (Navigation.ModalStack.LastOrDefault() != this) return;
            EnterList_Class.paymenttype = "Paylater";
            // Pay later skips the receipt by setting "Done" instead of "Print".
            EnterList_Class.print_request = "Done";

            await Navigation.PopModalAsync();
            // Inform caller that the Page is being closed. 
            pageClosedTaskCompletionSource.SetResult(true);

        }
        

        private void select_Clicked(object sender, EventArgs e)
        {
           
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            if (Navigation.ModalStack.LastOrDefault() != this) return;
            // Closing without a choice is stored as the payment type "Close" with "Done". It then
            // leaves the page the same way as a real selection, completing the source too.
            EnterList_Class.paymenttype = "Close";
            EnterList_Class.print_request = "Done";

            await Navigation.PopModalAsync();
            // Inform caller that the Page is being closed. 
            pageClosedTaskCompletionSource.SetResult(true);
        }

    }
}
