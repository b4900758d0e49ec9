/*
 * Lets a user change a password by sending company ID, username, old and new password to a server
 * handler and showing its JSON reply. The constructor opens the local SQLite connection and
 * prefills the company ID from the first stored companyinfo row. The click handler checks that all
 * four fields are filled, shows a spinner, issues a GET request and writes the server's message in
 * green on success or red otherwise.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Net.Http;
using SQLite;
using miraVan.SQLite;
using miraVan.Models;
using Xamarin.Forms;

namespace miraVan
{
    public partial class ChangePasswordPage : ContentPage
    {
        private readonly SQLiteConnection _sqLiteConnection;

        public ChangePasswordPage()
        {
            InitializeComponent();

            // The connection must be set before LoadCompanyInfo runs, since that method reads from
            // it.
            _sqLiteConnection = DependencyService.Get<iSQLite>().GetConnection();

            LoadCompanyInfo(); // Call LoadCompanyInfo() to prefill the company ID
        }

        public void LoadCompanyInfo()
        {
            var companies = _sqLiteConnection.Table<companyinfo>().ToList();
            if (companies.Any())
            {
                var company = companies.First();
                // A null companyxid becomes an empty string, and with no rows the entry is left
                // unchanged.
                CompanyIdEntry.Text = company.companyxid ?? "";
            }
        }

        private async void OnChangePasswordClicked(object sender, EventArgs e)
        {
            var companyId = CompanyIdEntry.Text;
            var username = UsernameEntry.Text;
            var oldPassword = OldPasswordEntry.Text;
            var newPassword = NewPasswordEntry.Text;

            // Whitespace-only input counts as empty, and the check runs before the spinner starts,
            // so this early return needs no cleanup.
            if (string.IsNullOrWhiteSpace(companyId) ||
                string.IsNullOrWhiteSpace(username) ||
                string.IsNullOrWhiteSpace(oldPassword) ||
                string.IsNullOrWhiteSpace(newPassword))
            {
                ResultLabel.TextColor = Color.Red;
                ResultLabel.Text = "Please fill in all fields.";
                return;
            }

            LoadingIndicator.IsVisible = true;
            LoadingIndicator.IsRunning = true;
            ResultLabel.Text = "";

            using (var client = new HttpClient())
            {
                try
                {
                    // Each value is escaped so characters such as & or = cannot split the query
                    // string.
                    var url = CompanyInfoClass.ServerUrl($"https://portal.example/ChangePasswordHandler.ashx?companyid={Uri.EscapeDataString(companyId)}&username={Uri.EscapeDataString(username)}&oldpassword={Uri.EscapeDataString(oldPassword)}&newpassword={Uri.EscapeDataString(newPassword)}");

                    var httpResponse = await client.GetStringAsync(url);
                    var response = JObject.Parse(httpResponse);

                    // A missing status or message key makes ToString throw, which the catch below
                    // reports.
                    if (response["status"].ToString() == "success")
                    {
                        ResultLabel.TextColor = Color.Green;
                        ResultLabel.Text = response["message"].ToString();
                    }
                    else
                    {
                        ResultLabel.TextColor = Color.Red;
                        ResultLabel.Text = response["message"].ToString();
                    }
                }
                catch (Exception ex)
                {
                    ResultLabel.TextColor = Color.Red;
                    ResultLabel.Text = "Error: " + ex.Message;
                }
                finally
                {
                    // Runs on every path after the spinner was shown, so it never stays spinning.
                    LoadingIndicator.IsRunning = false;
                    LoadingIndicator.IsVisible = false;
                }
            }
        }
    }
}
