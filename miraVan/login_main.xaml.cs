using miraVan.Classes;
using miraVan.Models;
using miraVan.SQLite;
using Newtonsoft.Json;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace miraVan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class login_main : ContentPage
    {
        private static readonly HttpClient httpClient = new HttpClient();
        private readonly SQLiteConnection _sqLiteConnection;
        private List<string> nameSuggestions;

        public login_main()
        {
            try
            {
                InitializeComponent();

                _sqLiteConnection = DependencyService.Get<iSQLite>().GetConnection();

                NavigationPage.SetHasNavigationBar(this, false);

                nameSuggestions = new List<string>();
                LoadUser();
            }
            catch (Exception ex)
            {
                // Handle exceptions related to dependency service or other issues
                Console.WriteLine("Error in login_main constructor: " + ex.Message);
            }
        }
    
        public void LoadUser()
        {
            try
            {
                List<userinfo> dataList = _sqLiteConnection.Table<userinfo>().ToList();

                if (dataList.Any())
                {
                    userinfo data = dataList.First();

                    companyid.Text = data.companyid ?? ""; // Display first record
                    username.Text = data.username ?? ""; // Display first record
                    password.Text = data.password ?? ""; // Display first record
                }
                else
                {
                    itemlist.Text = "No records found."; // Display message when no records in database
                }
            }
            catch (Exception ex)
            {
                // Handle exceptions related to reading data from the database
                Console.WriteLine("Error in LoadUser(): " + ex.Message);
            }
        }

        public async Task CountAndClearDatabaseAsync()
        {
            try
            {
                // Retrieve the count of records in the database
                int recordCount = _sqLiteConnection.Table<inventory_main>().Count();

                if (recordCount > 0)
                {
                    // Delete all records in the database
                    _sqLiteConnection.Execute("DELETE FROM inventory_main");

                    // Vacuum the database to reclaim space
                    _sqLiteConnection.Execute("VACUUM");
                }
                else
                {
                    // No records found in the database
                    await Application.Current.MainPage.DisplayAlert(
                        "Info",
                        "No records found in the database.",
                        "OK"
                    );
                }
            }
            catch (Exception ex)
            {
                // Display an error message to the user
                await Application.Current.MainPage.DisplayAlert(
                    "Error",
                    "Error while counting or clearing the database: " + ex.Message,
                    "OK"
                );
            }
        }

        private async Task<string> DeleteCompanyInfo()
        {
            try
            {
                // Use Task.Run to ensure the operation runs on a background thread
                await Task.Run(() => _sqLiteConnection.DeleteAll<companyinfo>());
            }
            catch (Exception ex)
            {
                return ex.Message;
            }

            return null; // Return null if the operation succeeds
        }

        private async Task DeleteUser()
        {
            try
            {
                // Use Task.Run to ensure the operation runs on a background thread
                await Task.Run(() => _sqLiteConnection.DeleteAll<userinfo>());
            }
            catch (Exception ex)
            {
                // Handle exceptions related to deleting data from the database
                Console.WriteLine("Error in DeleteUser(): " + ex.Message);
                throw; // Re-throw the exception to be caught by the calling method
            }
        }

        public async Task SaveUser()
        {
            try
            {
                var usersave1 = new userinfo
                {
                    companyid = UserInfo_Class.companyxid,
                    username = UserInfo_Class.username,
                    password = UserInfo_Class.password
                };

                // Use Task.Run to ensure the operation runs on a background thread
                await Task.Run(() => _sqLiteConnection.Insert(usersave1));
            }
            catch (Exception ex)
            {
                // Handle exceptions related to inserting data into the database
                Console.WriteLine("Error in SaveUser(): " + ex.Message);
            }
        }

        public async Task SaveCompanyinfo()
        {
            try
            {
                var varcompanyinfo = new companyinfo
                {
                    companyxid = CompanyInfoClass.companyxid_class,
                    telephone = CompanyInfoClass.telephone_class,
                    address = CompanyInfoClass.address_class,
                    email = CompanyInfoClass.email_class,
                    companyx = CompanyInfoClass.companyx_class,
                };
                // Use Task.Run to ensure the operation runs on a background thread
                await Task.Run(() => _sqLiteConnection.Insert(varcompanyinfo));
            }
            catch (Exception ex)
            {
                // Handle exceptions related to inserting data into the database
                Console.WriteLine("Error in SaveCompanyinfo(): " + ex.Message);
            }
        }

        public void Savelogin()
        {
            try
            {
                var usersave = new userinfo
                {
                    username = itemlist.Text
                };

                // Delete all existing records if any
                _sqLiteConnection.DeleteAll<userinfo>();

                // Inserting a new record into the database
                int rows = _sqLiteConnection.Insert(usersave);

                if (rows != 0) // if an item was saved, fetch the new item(s)
                {
                    // Retrieve all items from the database
                    var existingItems = _sqLiteConnection.Table<userinfo>().OrderByDescending(x => x.id).ToList();
                }
            }
            catch (Exception ex)
            {
                // Handle exceptions related to inserting data into the database
                Console.WriteLine("Error in Savelogin(): " + ex.Message);
            }
        }

        public async Task insertcompanyinfo()
        {
            try
            {
                activ.IsRunning = true; // Show activity indicator at the start
                var companyxid = companyid.Text;
                var username = this.username.Text;
                var password = this.password.Text;

                var jsonResult = "";

                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    await DisplayAlert("Error", $"No internet connection available.", "OK");
                    activ.IsRunning = false;
                    return;
                }

                if (!string.IsNullOrEmpty(companyxid) && !string.IsNullOrEmpty(username))
                {
                    //API URL for Loading New Company Info
                    string apiUrl = CompanyInfoClass.ServerUrl($"https://www.login-service.example/Login1.ashx?term1={Uri.EscapeDataString(companyxid)}&term2={Uri.EscapeDataString(username)}&term3={Uri.EscapeDataString(password ?? "")}");

                    HttpResponseMessage response = await httpClient.GetAsync(apiUrl);
                    
                    if (response.IsSuccessStatusCode)
                    {
                        string json = await response.Content.ReadAsStringAsync();
                        // Deserialize JSON to List<string>
                        List<string> valuesList = JsonConvert.DeserializeObject<List<string>>(json);

                        //save company info

                        if (valuesList != null && valuesList.Count > 0)
                        {
                            CompanyInfoClass.companyxid_class = valuesList[0];
                            CompanyInfoClass.companyx_class = valuesList[1];
                            CompanyInfoClass.address_class = valuesList[4];
                            CompanyInfoClass.email_class = valuesList[8];
                            CompanyInfoClass.telephone_class = valuesList[6];
                            CompanyInfoClass.status_class = valuesList[7];

                            //USER INFO
                            UserInfo_Class.companyxid = valuesList[0];
                            UserInfo_Class.username = valuesList[2];
                            UserInfo_Class.password = valuesList[3];

                            await DeleteUser();
                            await SaveUser();
                            await DeleteCompanyInfo();
                            await SaveCompanyinfo();

                            await CountAndClearDatabaseAsync();
                            //download master data
                            await fetchinventory_helper.FetchAndSaveDataAsync(_sqLiteConnection, activ);
                           

                            await Navigation.PushModalAsync(new NavigationPage(new GreetPage()));
                        }
                        else
                        {
                            await DisplayAlert("Error", $"No Data found", "OK");
                            activ.IsRunning = false; // hide activity indicator
                        }
                    }
                    else
                    {
                        activ.IsRunning = false;
                        // Handle error response
                        itemlist.Text = $"Server returned status code: {response.StatusCode}";
                        await DisplayAlert("Error", $"Login  Not successful", "OK");
                    }
                }
                else
                {
                    activ.IsRunning = false; // hide activity indicator
                    itemlist.Text = "Please provide company ID and username.";
                }
            }
            catch (HttpRequestException httpEx)
            {
                // Handle HTTP request errors
                Console.WriteLine("HTTP Request Error: " + httpEx.Message);
                await DisplayAlert("Error", $"An error occurred while making the HTTP request.", "OK");
            }
            catch (JsonException jsonEx)
            {
                // Handle JSON deserialization errors
                Console.WriteLine("JSON Error: " + jsonEx.Message);
                await DisplayAlert("Error", $"An error occurred while parsing JSON data.", "OK");
            }
            catch (Exception ex)
            {
                // Handle other exceptions
                Console.WriteLine("Error: " + ex.Message);
                await DisplayAlert("Error", $"{ex.Message}", "OK");
            }
            finally
            {
                activ.IsRunning = false; // Hide activity indicator
            }
        }

        private async void OnLoginButtonClicked(object sender, EventArgs e)
        {
            await insertcompanyinfo();
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
        }
    }
}
