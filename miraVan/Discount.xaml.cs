/*
 * Shows a sale's payable total, customer and previous balance, and turns a typed discount into
 * current and total balances. Payment buttons check the entry and customer, then write the
 * customer, the discounted total and a payment type into shared static fields on Salesinfo_class
 * and EnterList_Class, pop this modal page, and complete pageClosedTaskCompletionSource. The
 * select button pushes customer_list as a modal and waits for it to disappear, and each handler
 * acts only while this page is the top modal.
 */
using miraVan.Classes;
using Rg.Plugins.Popup.Pages;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace miraVan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Discount : ContentPage
    {
        /// <summary>
        /// Created anew by paypage for each customer_list visit and completed by OnPageBClosed;
        /// separate from pageClosedTaskCompletionSource, which is completed when this page closes.
        /// </summary>
        private TaskCompletionSource<bool> PageClosedTask;
        public MasterBehavior MasterBehavior { get; private set; }
        public bool IsPresented { get; private set; }
        private TaskCompletionSource<bool> pageClosedTaskCompletionSource = new TaskCompletionSource<bool>();

        public Discount()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The total is shown exactly as EnterList_Class stores it, with no number formatting,
            // and is copied into Salesinfo_class.total_payable.
            totalpayable.Text = "Total Payable: " + EnterList_Class.total;
            Salesinfo_class.total_payable = EnterList_Class.total;

            // With no stored customer the label reads "General Customer"; bank transfer, POS, USSD
            // and cheque all reject that name, and only cash accepts it.
            if (Salesinfo_class._customername == "" || Salesinfo_class._customername == null)
            {
                customername.Text = "General Customer";
            }
            else
            {
                customername.Text = Salesinfo_class._customername;
            }

            // A stored balance must parse as a double or Double.Parse throws here; for example
            // "1200" is shown as "1,200.00" in a culture that uses commas for thousands.
            if (Salesinfo_class.previous_balance == "" || Salesinfo_class.previous_balance == null)
            {
                previous_balance.Text = "0.00";
            }
            else
            {
                double previousBalance = Double.Parse(Salesinfo_class.previous_balance);
                previous_balance.Text = previousBalance.ToString("N2");
            }
            calbalance();
        }

        private async void pay_cashp_Clicked(object sender, EventArgs e)
        {
            // Handles the tap only when this page is the top modal, so it is ignored while
            // customer_list is open above it or after this page has been popped.
            if (Navigation.ModalStack.LastOrDefault() != this) return;

            if (txtamount_paid.Text == "" || txtamount_paid.Text == null)
            {
                await DisplayAlert("Empty", "Total Paid can't be empty", "OK");
                return;
            }

            else if (customername.Text == "" || customername.Text == null)
            {
                await DisplayAlert("Empty", "Select Customer", "OK");
                return;
            }


            Salesinfo_class._customername = customername.Text;
            // total_paid holds the total minus the discount, as set in
            // txtamount_paid_TextChanged_1, not the amount typed.
            Salesinfo_class.total_paid = total_paid.Text;
            
            // Cash is the only button that lets the default "General Customer" through, because
            // its check tests only for empty or null.
            EnterList_Class.paymenttype_category = "Paylater";
            EnterList_Class.paymenttype = "Cash";

            EnterList_Class.print_request = "Print";
   

            await Navigation.PopModalAsync();
            // The result is set only after the pop has finished, so anyone awaiting this source
            // sees the shared fields already written.
            pageClosedTaskCompletionSource.SetResult(true);
           
        }

        private async void bank_transferp_Clicked(object sender, EventArgs e)
        {
            if (Navigation.ModalStack.LastOrDefault() != this) return;
            if (txtamount_paid.Text == "" || txtamount_paid.Text == null)
            {
                await DisplayAlert("Empty", "Total Paid can't be empty", "OK");
                return;
            }

            else if (customername.Text == "" || customername.Text == null || customername.Text == "General Customer")
            {
                await DisplayAlert("Empty", "Select Customer", "OK");
                return;
            }

            Salesinfo_class._customername = customername.Text;
            Salesinfo_class.total_paid = total_paid.Text;

            EnterList_Class.paymenttype_category = "Paylater";
            EnterList_Class.paymenttype = "Transfer";
            EnterList_Class.print_request = "Print";
            await Navigation.PopModalAsync();
            pageClosedTaskCompletionSource.SetResult(true);
        }

        private async void pay_posp_Clicked(object sender, EventArgs e)
        {
            if (Navigation.ModalStack.LastOrDefault() != this) return;
            if (txtamount_paid.Text == "" || txtamount_paid.Text == null)
            {
                await DisplayAlert("Empty", "Total Paid can't be empty", "OK");
                return;
            }

            else if (customername.Text == "" || customername.Text == null || customername.Text == "General Customer")
            {
                await DisplayAlert("Empty", "Select Customer", "OK");
                return;
            }

            Salesinfo_class._customername = customername.Text;
            Salesinfo_class.total_paid = total_paid.Text;

            EnterList_Class.paymenttype_category = "Paylater";
            EnterList_Class.paymenttype = "Pay POS";
            EnterList_Class.print_request = "Print";  
            await Navigation.PopModalAsync();
            pageClosedTaskCompletionSource.SetResult(true);
          
        }

        private async void USSDp_Clicked(object sender, EventArgs e)
        {
            if (Navigation.ModalStack.LastOrDefault() != this) return;
            if (txtamount_paid.Text == "" || txtamount_paid.Text == null)
            {
                await DisplayAlert("Empty", "Total Paid can't be empty", "OK");
                return;
            }

            else if (customername.Text == "" || customername.Text == null || customername.Text == "General Customer")
            {
                await DisplayAlert("Empty", "Select Customer", "OK");
                return;
            }

            Salesinfo_class._customername = customername.Text;
            Salesinfo_class.total_paid = total_paid.Text;

            EnterList_Class.paymenttype_category = "Paylater";
            EnterList_Class.paymenttype = "USSD";
            EnterList_Class.print_request = "Print";    
            await Navigation.PopModalAsync();
            pageClosedTaskCompletionSource.SetResult(true);
        }

        private async void chequep_Clicked(object sender, EventArgs e)
        {
            if (Navigation.ModalStack.LastOrDefault() != this) return;
            if (txtamount_paid.Text == "" || txtamount_paid.Text == null)
            {
                await DisplayAlert("Empty", "Total Paid can't be empty", "OK");
                return;
            }

            else if (customername.Text == "" || customername.Text == null || customername.Text == "General Customer")
            {
                await DisplayAlert("Empty", "Select Customer", "OK");
                return;
            }
          

            Salesinfo_class._customername = customername.Text;
            Salesinfo_class.total_paid = total_paid.Text;

            EnterList_Class.paymenttype_category = "Paylater";
            // The cheque button records its payment type as "Paylater", the same value as its
            // category.
            EnterList_Class.paymenttype = "Paylater";
            EnterList_Class.print_request = "Print";
            await Navigation.PopModalAsync();
            pageClosedTaskCompletionSource.SetResult(true);
        }

        private void paylaterp_Clicked(object sender, EventArgs e)
        {
          
        }
        private async void closebtn_Clicked(object sender, EventArgs e)
        {
            if (Navigation.ModalStack.LastOrDefault() != this) return;

            // Closing sets "Close" and "Done" but leaves the customer, total_paid and
            // paymenttype_category as they were.
            EnterList_Class.paymenttype = "Close";
            EnterList_Class.print_request = "Done";
            await Navigation.PopModalAsync();
            pageClosedTaskCompletionSource.SetResult(true);

        }
        private void OnPageBClosed(object sender, EventArgs e)
        {
            // The IsCompleted test keeps a repeated Disappearing event from calling SetResult on a
            // task that is already finished, which would throw.
            if (PageClosedTask != null && !PageClosedTask.Task.IsCompleted)
            {
                PageClosedTask.SetResult(true);
            }
        }

        public async Task paypage()
        {
            // The payment type is reset to "Close" before the customer picker opens, so it reads
            // "Close" until a payment button sets it again.
            EnterList_Class.paymenttype = "Close";

            PageClosedTask = new TaskCompletionSource<bool>();
            var customers = new customer_list();
            // Completion depends on the picker's Disappearing event, so the await below finishes
            // when customer_list leaves the screen for any reason.
            customers.Disappearing += OnPageBClosed;
            await Navigation.PushModalAsync(customers);

            await PageClosedTask.Task;

        }

        private async void select_Clicked_1(object sender, EventArgs e)
        {
            await paypage();
        }

        private void txtamount_paid_TextChanged_1(object sender, TextChangedEventArgs e)
        {
            bool IsNumeric(string value)
            {
                return Double.TryParse(value, out double d);
            }
            // Any text that does not parse, such as a lone "-" or ".", clears the whole entry and
            // resets total_paid to "0.00", so a negative or decimal value cannot be typed starting
            // with those characters.
            if (IsNumeric(e.NewTextValue) == false)
            {
                txtamount_paid.Text = "";
                total_paid.Text = "0.00";
                return;
            }
            if (e.NewTextValue == "" || e.NewTextValue == null)
            {

                total_paid.Text = "0.00";
                return;
            }
            // Example: total "1000", discount "150", previous balance "200.00" gives a current
            // balance of 850.00, a total balance of 1,050.00 and total_paid "850".
            double discount = Double.Parse(e.NewTextValue);
            double currentbalance = Double.Parse(EnterList_Class.total) - discount;
            // Reads back the label set by OnAppearing, so that label must be filled before the
            // user types; both values go through the current culture's formatting.
            double previousbalance = Double.Parse(previous_balance.Text);
            double totalbalance = currentbalance + previousbalance;
            current_balance.Text = currentbalance.ToString("N2");
            total_balance.Text = totalbalance.ToString("N2");
            total_paid.Text = currentbalance.ToString();
            // The raw text, not the parsed number, is kept as the discount.
            Salesinfo_class.Discount = e.NewTextValue;
        }

        /// <summary>
        /// Called at the end of OnAppearing; when no discount has been typed it puts total_paid
        /// back to "0.00".
        /// </summary>
        public void calbalance()
        {
            if (txtamount_paid.Text == "" || txtamount_paid.Text == null)
            {

                total_paid.Text = "0.00";
                return;
            }
            double discount = Double.Parse(txtamount_paid.Text);
            double totalin = Double.Parse(EnterList_Class.total) - discount;
            double prebaltest = Double.Parse(previous_balance.Text);
        }


    }
}
