/*
 * Backs a Xamarin.Forms page that shows company details and keeps them in step with a server and a
 * local SQLite database. The constructor fills the entry fields and the two credential properties
 * from the stored companyinfo and userinfo rows. Saving sends the edited fields to a server update
 * handler. On success, insertcompanyinfo logs in again with the stored credentials and copies the
 * returned list into the static CompanyInfoClass and UserInfo_Class holders. It then replaces the
 * local user and company rows, clears inventory_main and refetches inventory before opening
 * GreetPage modally. The static holders are the state these methods share: SaveCompanyinfo and
 * SaveUser build their rows from them, not from the entries.
 */
using miraVan.Classes;
using miraVan.Models;
using miraVan.SQLite;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SQLite;

namespace miraVan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CompanyInfo : ContentPage
    {
        /// <summary>
        /// Obtained once from the platform iSQLite service; every read, insert and delete on this
        /// page goes through it.
        /// </summary>
        private readonly SQLiteConnection _sqLiteConnection;
        /// <summary>
        /// Filled only from the first stored userinfo row while the page is constructed;
        /// insertcompanyinfo sends them as the login parameters.
        /// </summary>
        public string varpassword { get; set; }  
        public string varusername { get; set; } 

        public CompanyInfo()
        {
            InitializeComponent();
            // Must be set before the Load calls below, which query through this connection.
            _sqLiteConnection = DependencyService.Get<iSQLite>().GetConnection();
            LoadCompanyInfo();
            LoadUserInfo();
            // Reads the same first userinfo row as LoadUserInfo and sets the same two properties.
            LoadUser2();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Each appearance inserts a row from the current static values without removing
            // earlier rows; LoadCompanyInfo reads only the first row returned.
            await SaveCompanyinfo();
        }

        public async Task SaveCompanyinfo()
        {
            try
            {

                // Built from the static holders, so the saved row reflects the last login or save,
                // not the current entry text.
                var varcompanyinfo = new companyinfo
                {
                    companyxid = CompanyInfoClass.companyxid_class,
                    telephone = CompanyInfoClass.telephone_class,
                    address = CompanyInfoClass.address_class,
                    email = CompanyInfoClass.email_class,
                    companyx = CompanyInfoClass.companyx_class,
                };

                // Insert the company info into the local SQLite database.
                await Task.Run(() => _sqLiteConnection.Insert(varcompanyinfo));

            }
            catch (Exception ex)
            {
                // Failures are only logged, so awaiting callers see this method complete normally.
                Console.WriteLine("Error in SaveCompanyinfo(): " + ex.Message);
            }
        }
        public async Task updatecompanyinfo()
        {
            activ.IsRunning = true;
            string varcompanyid = companyid.Text;
            string varaddress = address.Text;
            string vartelephone = telephone.Text;
            string varcompanyname = companyname.Text;
            string varemail = email.Text;
            // With an empty company id nothing is sent and no alert is shown; the spinner started
            // above keeps running until the caller stops it.
            if (!string.IsNullOrEmpty(varcompanyid))
            {
                HttpClient httpClient = new HttpClient();
                // Each value is URL-escaped and null entries become empty strings, so the query
                // string stays well formed before CompanyInfoClass.ServerUrl receives it.
                string url = CompanyInfoClass.ServerUrl($"https://www.inventory-portal.example/update_companyinfo_mobile.ashx?companyxid={Uri.EscapeDataString(varcompanyid)}&address={Uri.EscapeDataString(varaddress ?? "")}&telephone={Uri.EscapeDataString(vartelephone ?? "")}&companyx={Uri.EscapeDataString(varcompanyname ?? "")}&email={Uri.EscapeDataString(varemail ?? "")}");
                try
                {
                    var response = await httpClient.GetAsync(url);
             
                    // Only the status code decides the outcome; the response body is not read.
                    if (response.IsSuccessStatusCode)
                    {
                        activ.IsRunning = false;
                        // A second login refreshes the static holders and local tables from the
                        // server's copy of the record.
                        await insertcompanyinfo();
                        await DisplayAlert("Upate", "Record Updated Successfully", "OK");
                    }
                    else
                    {
                        activ.IsRunning = false;
                        await DisplayAlert("Contact your software vendor", "Error code IPAM del 00218", "OK");
                    }
                }
                catch (Exception ex)
                {
                    // insertcompanyinfo catches its own exceptions, so this mainly receives
                    // failures from GetAsync.
                    activ.IsRunning = false;
                    await DisplayAlert("Error", ex.Message, "OK");
                }
            }
        }
        public void LoadCompanyInfo()
        {
            var companyinfodetails = _sqLiteConnection.Table<companyinfo>().ToList();
            // With no stored row, the entries keep whatever the XAML gave them.
            if (companyinfodetails.Any())
            {
                var companyinfoDetails = companyinfodetails.FirstOrDefault();

                companyid.Text = companyinfoDetails.companyxid ?? "";
                // Only the company id comes from the stored row; these fields come from the static
                // holders, which can hold different values than that row.
                companyname.Text = CompanyInfoClass.companyx_class;
                address.Text = CompanyInfoClass.address_class;
                telephone.Text = CompanyInfoClass.telephone_class;
                email.Text = CompanyInfoClass.email_class;

            }
        }
        public void LoadUser2()
        {
            try
            {
                var userinfodetails = _sqLiteConnection.Table<userinfo>().ToList();
                if (userinfodetails.Any())
                {
                    var userDetails = userinfodetails.FirstOrDefault();

                    // Null columns become empty strings, so later IsNullOrEmpty checks treat them
                    // as missing.
                    varusername = userDetails.username ?? "";
                    varpassword = userDetails.password ?? "";

                }

            }
            catch (Exception ex)
            {
                Console.WriteLine("Error in LoadUser(): " + ex.Message);
            }
        }
        private async void add_user_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new AddNewUserPage());

        }

        public async Task insertcompanyinfo()
        {
            try
            {
                activ.IsRunning = true;
                // The company id comes from the entry, but the credentials come from the
                // properties loaded at construction.
                var varcompanyid = companyid.Text;
                var varusername = this.varusername;
                var varpassword = this.varpassword;

                // Without both a company id and a username the method does nothing more; the
                // finally block still stops the spinner.
                if (!string.IsNullOrEmpty(varcompanyid) && !string.IsNullOrEmpty(varusername))
                {
                    HttpClient httpClient = new HttpClient();
                    // The three terms carry company id, username and password, in that order.
                    string url = CompanyInfoClass.ServerUrl($"https://www.inventory-portal.example/Login1.ashx?term1={Uri.EscapeDataString(varcompanyid)}&term2={Uri.EscapeDataString(varusername)}&term3={Uri.EscapeDataString(varpassword ?? "")}");

                    var response = await httpClient.GetAsync(url);

                    if (response.IsSuccessStatusCode)
                    {
                        var stringData = await response.Content.ReadAsStringAsync();
                        // Expects a JSON array of strings; any other shape raises JsonException
                        // and reaches the matching catch below.
                        List<string> responseData = JsonConvert.DeserializeObject<List<string>>(stringData);


                        if (responseData != null && responseData.Count > 0)
                        {

                            // Positions are fixed: 0 company id, 1 company name, 2 username, 3
                            // password, 4 address, 5 email, 6 telephone, 7 status; index 0 feeds
                            // both holders.
                            CompanyInfoClass.companyxid_class = responseData[0];
                            CompanyInfoClass.companyx_class = responseData[1];
                            CompanyInfoClass.address_class = responseData[4];
                            CompanyInfoClass.email_class = responseData[5];
                            CompanyInfoClass.telephone_class = responseData[6];
                            CompanyInfoClass.status_class = responseData[7];
                            UserInfo_Class.companyxid = responseData[0];
                            UserInfo_Class.username = responseData[2];
                            UserInfo_Class.password = responseData[3];

                            // The holders are filled first because SaveUser and SaveCompanyinfo
                            // read from them, and each delete runs before its save so one user row
                            // and one company row remain.
                            await DeleteUser();

                            await SaveUser();
                            await DeleteCompanyInfo();
                            await SaveCompanyinfo();
                            // Clears old inventory before the fetch so the fetched data replaces
                            // it instead of adding to it.
                            await this.CountAndClearDatabaseAsync();

                            // The spinner is handed over so the helper can show progress during
                            // the download.
                            await fetchinventory_helper.FetchAndSaveDataAsync(_sqLiteConnection, activ);

                            // Opened modally inside a new NavigationPage.
                            await Navigation.PushModalAsync(new NavigationPage(new GreetPage()));
                        }
                        else
                        {
                            await DisplayAlert("Error", "Data found", "OK");
                            activ.IsRunning = false;
                        }
                    }
                    else
                    {
                        // Handle unsuccessful API request
                        activ.IsRunning = false;
                        await DisplayAlert("Error", "Login  Not successful", "OK");
                    }
                }
            }
            catch (HttpRequestException httpEx)
            {
                // Handle HTTP request exception
                Console.WriteLine("HTTP Request Error: " + httpEx.Message);
                await DisplayAlert("Error", "An error occurred while making the HTTP request.", "OK");
            }
            catch (JsonException jsonEx)
            {
                // Handle JSON parsing exception
                Console.WriteLine("JSON Error: " + jsonEx.Message);
                await DisplayAlert("Error", "An error occurred while parsing JSON data.", "OK");
            }
            catch (Exception ex)
            {
                // Handle other exceptions
                Console.WriteLine("Error: " + ex.Message);
                await DisplayAlert("Error", ex.Message, "OK");
            }
            finally
            {
                // Runs on every path, including the silent return when the id or username is
                // empty.
                activ.IsRunning = false;
            }
        }

        public async Task SaveUser()
        {
            try
            {
                // Values come from UserInfo_Class, which insertcompanyinfo has just filled from
                // the login response.
                var usersave1 = new userinfo
                {
                    companyid = UserInfo_Class.companyxid,
                    username = UserInfo_Class.username,
                    password = UserInfo_Class.password,

                };

                // Insert the user into the local SQLite database.
                await Task.Run(() => _sqLiteConnection.Insert(usersave1));

            }
            catch (Exception ex)
            {
                Console.WriteLine("Error in SaveUser(): " + ex.Message);
            }
        }
        private async Task<string> DeleteCompanyInfo()
        {
            try
            {
                await Task.Run(() => _sqLiteConnection.DeleteAll<companyinfo>());
                // Returns null on success and the exception message on failure instead of
                // throwing.
                return null;
            }
            catch (Exception ex)
            {
                return ex.Message; // Return the error message
            }
        }
        private async Task DeleteUser()
        {
            try
            {
                await Task.Run(() => _sqLiteConnection.DeleteAll<userinfo>());
            }
            catch (Exception ex)
            {
                // Handle any exceptions here
                Console.WriteLine("Error in DeleteUser(): " + ex.Message);
                // Unlike the other helpers, this rethrows, so a failed delete stops
                // insertcompanyinfo before SaveUser and lands in its general catch.
                throw; // Rethrow the exception to propagate it to the caller
            }
        }
        public async Task CountAndClearDatabaseAsync()
        {
            try
            {


                // These calls run synchronously on the caller's thread despite the async
                // signature.
                if (_sqLiteConnection.Table<inventory_main>().Count() > 0)
                {
                    _sqLiteConnection.Execute("DELETE FROM inventory_main");
                    // VACUUM rebuilds the database file after the delete to reclaim the freed
                    // space.
                    _sqLiteConnection.Execute("VACUUM");
                }
                else
                {
                    // Uses Application.Current.MainPage rather than this page to show the alert.
                    await Application.Current.MainPage.DisplayAlert("Info", "No records found in the database.", "OK");
                }
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("Error", "Error while counting or clearing the database: " + ex.Message, "OK");
            }
        }
        public void LoadUserInfo()
        {
            try
            {
                var userinfodetails = _sqLiteConnection.Table<userinfo>().ToList();
                if (userinfodetails.Any())
                {
                    var userDetails = userinfodetails.FirstOrDefault();

                    varusername = userDetails.username ?? "";
                    varpassword = userDetails.password ?? "";

                }

            }
            catch (Exception ex)
            {
                Console.WriteLine("Error in LoadUser(): " + ex.Message);
            }
        }

        /// <summary>
        /// The spinner is also switched inside updatecompanyinfo and insertcompanyinfo, so it can
        /// stop before this handler finishes.
        /// </summary>
        private async void save_record_Clicked(object sender, EventArgs e)
        {
            activ.IsRunning = true;
            await updatecompanyinfo();
            // Inserts another row from the static holders as they stand now, before the entry text
            // is copied into them below; after a successful update they hold the values returned
            // by the login.
            await SaveCompanyinfo();
            CompanyInfoClass.companyx_class = companyname.Text;
            CompanyInfoClass.address_class = address.Text;
            CompanyInfoClass.telephone_class = telephone.Text;
            CompanyInfoClass.email_class = email.Text;
            // Leaves the holders matching the entries, so the next SaveCompanyinfo, such as on the
            // next appearance, stores the edited values.
            activ.IsRunning = false;
        }

        private async void Renewal_Clicked(object sender, EventArgs e)
        {
            // Pushed onto the current navigation stack, so back navigation returns here.
            await Navigation.PushAsync(new PrintingPage());
        }
    }
}
