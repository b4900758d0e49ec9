/*
 * Fills the form from the first stored companyinfo row when the page is built, then sends the
 * entered fields to the server as a GET query when the add-user button is pressed. The result is
 * shown as an alert. The SQLite connection must be set before LoadCompanyInfo runs, because that
 * method reads from it.
 */
using System;
using System.Linq;
using System.Net.Http;
using SQLite;
using Xamarin.Forms;
using miraVan.SQLite;
using miraVan.Models;

namespace miraVan
{
    public partial class AddNewUserPage : ContentPage
    {
        private readonly SQLiteConnection _sqLiteConnection;

        public AddNewUserPage()
        {
            InitializeComponent();
            _sqLiteConnection = DependencyService.Get<iSQLite>().GetConnection();
            LoadCompanyInfo();
        }

        private async void OnAddUserClicked(object sender, EventArgs e)
        {
            activ.IsRunning = true;
            // Each field is escaped, and a null entry is sent as an empty parameter.
            var url = CompanyInfoClass.ServerUrl($"https://www.portal.example/add_new_user.ashx?companyx={Uri.EscapeDataString(companyx.Text ?? "")}&companyxid={Uri.EscapeDataString(companyid.Text ?? "")}&companyxgroup={Uri.EscapeDataString(companyxgroup.Text ?? "")}&fileno={Uri.EscapeDataString(fileno.Text ?? "")}&username={Uri.EscapeDataString(username.Text ?? "")}&password={Uri.EscapeDataString(password.Text ?? "")}");
            var client = new HttpClient();
            try
            {
                var response = await client.GetAsync(url);
                activ.IsRunning = false;
                // Any non-success status shows the same error alert as a thrown request failure.
                if (response.IsSuccessStatusCode)
                {
                    await DisplayAlert("Success", "User added successfully!", "OK");
                }
                else
                {
                    await DisplayAlert("Error", "Unable to add user.", "OK");
                }
            }
            catch (Exception)
            {
                activ.IsRunning = false;
                await DisplayAlert("Error", "Unable to add user.", "OK");
            }
        }

        public void LoadCompanyInfo()
        {
            var _list = _sqLiteConnection.Table<companyinfo>().ToList();
            // With no stored row, the entries keep their XAML defaults.
            if (_list.Any())
            {
                var company = _list.First();
                companyid.Text = company.companyxid ?? "";
                // The company name comes from the static class value, not from the row.
                companyx.Text = CompanyInfoClass.companyx_class;
                companyxgroup.Text = "Group";
                fileno.Text = "File";
            }
        }

        private async void OnChangePasswordClicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new ChangePasswordPage());
        }

        private async void OnUserListClicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new UserList());
        }
    }
}
