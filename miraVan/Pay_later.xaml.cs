/*
 * A modal checkout page for deferred ("Paylater") sales, working through static fields on
 * EnterList_Class and Salesinfo_class. When it appears it shows the order total, the selected
 * customer and the previous balance, then recomputes balances. Typing the amount paid recalculates
 * the current balance (order total minus paid) and the total balance (current plus previous). Each
 * payment-method button needs an amount and a named customer, writes the label texts and its
 * method name into the static fields, pops the modal and completes pageClosedTaskCompletionSource.
 * The select button pushes a customer_list modal and waits until that page disappears.
 */
using System;
using System.Threading.Tasks;
using miraVan.Classes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace miraVan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Pay_later : ContentPage
    {
        /// <summary>
        /// Recreated on each paypage call and completed by OnPageBClosed when the customer list
        /// disappears.
        /// </summary>
        private TaskCompletionSource<bool> PageClosedTask;

        public MasterBehavior MasterBehavior { get; private set; }

        public bool IsPresented { get; private set; }

        /// <summary>
        /// Created once per page instance and completed by the payment and close handlers after the
        /// modal is popped.
        /// </summary>
        TaskCompletionSource<bool> pageClosedTaskCompletionSource = new TaskCompletionSource<bool>();

        public Pay_later()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // EnterList_Class.total is held as text; it is shown and copied here unparsed and is
            // parsed only when balances are computed.
            totalpayable.Text = "Total Payable: " + EnterList_Class.total;
            Salesinfo_class.total_payable = EnterList_Class.total;

            // The "General Customer" placeholder is the same text the payment handlers reject as
            // "no customer selected".
            customername.Text = string.IsNullOrEmpty(Salesinfo_class._customername)
                ? "General Customer"
                : Salesinfo_class._customername;

            if (string.IsNullOrEmpty(Salesinfo_class.previous_balance))
            {
                previous_balance.Text = "0.00";
            }
            else
            {
                // "N2" gives two decimals with group separators, so "1500" becomes "1,500.00";
                // double.Parse later reads this back because its default style allows thousands
                // separators.
                previous_balance.Text = double.Parse(Salesinfo_class.previous_balance).ToString("N2");
            }

            // Recomputes from whatever is already in the amount box when the page becomes visible
            // again.
            calbalance();
        }

        private async void pay_cashp_Clicked(object sender, EventArgs e)
        {
            // The amount is checked before the customer, so with both missing only the amount
            // alert appears.
            if (string.IsNullOrEmpty(txtamount_paid.Text))
            {
                await DisplayAlert("Empty", "Total Paid can't be empty", "OK");
                return;
            }
            if (string.IsNullOrEmpty(customername.Text) || customername.Text == "General Customer")
            {
                await DisplayAlert("Empty", "Select Customer", "OK");
                return;
            }

            // The stored values are the formatted label texts, e.g. "4,500.00", not numbers.
            Salesinfo_class._customername = customername.Text;
            Salesinfo_class.total_paid = total_paid.Text;
            Salesinfo_class.previous_balance = previous_balance.Text;
            Salesinfo_class.total_balance = total_balance.Text;
            EnterList_Class.paymenttype_category = "Paylater";
            EnterList_Class.paymenttype = "Cash";
            EnterList_Class.print_request = "Print";
            // Popping first means anything awaiting the completion source resumes after the page
            // is gone.
            await Navigation.PopModalAsync();
            pageClosedTaskCompletionSource.SetResult(true);
        }

        /// <summary>
        /// Same steps as the cash handler, recording "Transfer" as the payment type.
        /// </summary>
        private async void bank_transferp_Clicked(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(txtamount_paid.Text))
            {
                await DisplayAlert("Empty", "Total Paid can't be empty", "OK");
                return;
            }
            if (string.IsNullOrEmpty(customername.Text) || customername.Text == "General Customer")
            {
                await DisplayAlert("Empty", "Select Customer", "OK");
                return;
            }

            Salesinfo_class._customername = customername.Text;
            Salesinfo_class.total_paid = total_paid.Text;
            Salesinfo_class.previous_balance = previous_balance.Text;
            Salesinfo_class.total_balance = total_balance.Text;
            EnterList_Class.paymenttype_category = "Paylater";
            EnterList_Class.paymenttype = "Transfer";
            EnterList_Class.print_request = "Print";
            await Navigation.PopModalAsync();
            pageClosedTaskCompletionSource.SetResult(true);
        }

        /// <summary>
        /// Same steps as the cash handler, recording "Pay POS".
        /// </summary>
        private async void pay_posp_Clicked(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(txtamount_paid.Text))
            {
                await DisplayAlert("Empty", "Total Paid can't be empty", "OK");
                return;
            }
            if (string.IsNullOrEmpty(customername.Text) || customername.Text == "General Customer")
            {
                await DisplayAlert("Empty", "Select Customer", "OK");
                return;
            }

            Salesinfo_class._customername = customername.Text;
            Salesinfo_class.total_paid = total_paid.Text;
            Salesinfo_class.previous_balance = previous_balance.Text;
            Salesinfo_class.total_balance = total_balance.Text;
            EnterList_Class.paymenttype_category = "Paylater";
            EnterList_Class.paymenttype = "Pay POS";
            EnterList_Class.print_request = "Print";
            await Navigation.PopModalAsync();
            pageClosedTaskCompletionSource.SetResult(true);
        }

        /// <summary>
        /// Same steps as the cash handler, recording "USSD".
        /// </summary>
        private async void USSDp_Clicked(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(txtamount_paid.Text))
            {
                await DisplayAlert("Empty", "Total Paid can't be empty", "OK");
                return;
            }
            if (string.IsNullOrEmpty(customername.Text) || customername.Text == "General Customer")
            {
                await DisplayAlert("Empty", "Select Customer", "OK");
                return;
            }

            Salesinfo_class._customername = customername.Text;
            Salesinfo_class.total_paid = total_paid.Text;
            Salesinfo_class.previous_balance = previous_balance.Text;
            Salesinfo_class.total_balance = total_balance.Text;
            EnterList_Class.paymenttype_category = "Paylater";
            EnterList_Class.paymenttype = "USSD";
            EnterList_Class.print_request = "Print";
            await Navigation.PopModalAsync();
            pageClosedTaskCompletionSource.SetResult(true);
        }

        /// <summary>
        /// Same steps as the cash handler, recording "Cheque".
        /// </summary>
        private async void chequep_Clicked(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(txtamount_paid.Text))
            {
                await DisplayAlert("Empty", "Total Paid can't be empty", "OK");
                return;
            }
            if (string.IsNullOrEmpty(customername.Text) || customername.Text == "General Customer")
            {
                await DisplayAlert("Empty", "Select Customer", "OK");
                return;
            }

            Salesinfo_class._customername = customername.Text;
            Salesinfo_class.total_paid = total_paid.Text;
            Salesinfo_class.previous_balance = previous_balance.Text;
            Salesinfo_class.total_balance = total_balance.Text;
            EnterList_Class.paymenttype_category = "Paylater";
            EnterList_Class.paymenttype = "Cheque";
            EnterList_Class.print_request = "Print";
            await Navigation.PopModalAsync();
            pageClosedTaskCompletionSource.SetResult(true);
        }

        /// <summary>
        /// Cancels without validation and leaves paymenttype_category and the Salesinfo_class
        /// values as they were.
        /// </summary>
        private async void closebtn_Clicked(object sender, EventArgs e)
        {
            EnterList_Class.paymenttype = "Close";
            EnterList_Class.print_request = "Done";
            await Navigation.PopModalAsync();
            pageClosedTaskCompletionSource.SetResult(true);
        }

        private void OnPageBClosed(object sender, EventArgs e)
        {
            // Disappearing can fire more than once, and the check keeps SetResult from running on
            // an already completed source.
            if (PageClosedTask != null && !PageClosedTask.Task.IsCompleted)
            {
                PageClosedTask.SetResult(true);
            }
        }

        public async Task paypage()
        {
            // The payment type is reset to "Close" before the customer list opens, so it stays
            // "Close" unless code run later changes it.
            EnterList_Class.paymenttype = "Close";
            PageClosedTask = new TaskCompletionSource<bool>();
            var customers = new customer_list();
            customers.Disappearing += OnPageBClosed;
            await Navigation.PushModalAsync(customers);
            // Resumes when the customer list disappears, whether or not a customer was picked.
            await PageClosedTask.Task;
        }

        private async void select_Clicked_1(object sender, EventArgs e)
        {
            await paypage();
        }

        private void txtamount_paid_TextChanged_1(object sender, TextChangedEventArgs e)
        {
            // An empty string also fails TryParse, so clearing the box takes the first branch
            // below.
            bool IsNumeric(string value) => double.TryParse(value, out _);

            if (!IsNumeric(e.NewTextValue))
            {
                // Setting Text to "" raises TextChanged again with an empty value, which takes the
                // same branch.
                txtamount_paid.Text = "";
                total_paid.Text = "0.00";
                return;
            }
            if (string.IsNullOrEmpty(e.NewTextValue))
            {
                total_paid.Text = "0.00";
                return;
            }

            double paid = double.Parse(e.NewTextValue);
            total_paid.Text = e.NewTextValue;
            // Example: total "5000", paid 2000, previous "1,500.00" gives current 3000 and total
            // 4500, shown as "3,000.00" and "4,500.00".
            double current = double.Parse(EnterList_Class.total) - paid;
            double total = current + double.Parse(previous_balance.Text);
            current_balance.Text = current.ToString("N2");
            Salesinfo_class.current_balance = current.ToString("N2");
            total_balance.Text = total.ToString("N2");
        }

        /// <summary>
        /// Uses the same formula as the text-changed handler but reads the amount box directly;
        /// with an empty box only total_paid is reset, and the balance labels keep their earlier
        /// values.
        /// </summary>
        public void calbalance()
        {
            if (string.IsNullOrEmpty(txtamount_paid.Text))
            {
                total_paid.Text = "0.00";
                return;
            }

            double paid = double.Parse(txtamount_paid.Text);
            double current = double.Parse(EnterList_Class.total) - paid;
            double total = current + double.Parse(previous_balance.Text);
            current_balance.Text = current.ToString("N2");
            Salesinfo_class.current_balance = current.ToString("N2");
            total_balance.Text = total.ToString("N2");
        }
    }
}
