/*
 * Downloads the company's inventory as JSON, writes each item into the local inventory_main table,
 * adds two lookup indexes and reports the outcome in an alert on the main page. The indicator
 * passed in is switched on first and switched off in the finally block once the try block has been
 * entered. HTTP, network and JSON failures are shown to the user, not thrown.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using SQLite;
using miraVan.Models;
using miraVan.Classes;

namespace miraVan.Classes
{
    public static class fetchinventory_helper
    {
        public static async Task FetchAndSaveDataAsync(SQLiteConnection _sqLiteConnection, Xamarin.Forms.ActivityIndicator activ)
        {
            // This runs outside the try block, as does building the URL. A null indicator, or an
            // exception from either step, reaches the caller and the finally block does not run.
            activ.IsRunning = true;
            string companyxid = CompanyInfoClass.companyxid_class;
            string apiUrl = CompanyInfoClass.ServerUrl($"https://www.salesapi.example/getlist.ashx?companyxid={companyxid}");

            try
            {
                HttpClient httpClient = new HttpClient();
                HttpResponseMessage response = await httpClient.GetAsync(apiUrl);

                if (response.IsSuccessStatusCode)
                {
                    string jsonResponse = await response.Content.ReadAsStringAsync();

                    // Expects a JSON array. A literal null or an empty array ends in the Info
                    // alert, while malformed JSON throws into the outer catch.
                    var inventoryItems = JsonConvert.DeserializeObject<System.Collections.Generic.List<inventory_main>>(jsonResponse);
                    if (inventoryItems != null && inventoryItems.Count > 0)
                    {
                        foreach (var item in inventoryItems)
                        {
                            try
                            {
                                // The primary key of inventory_main is description2, so an item
                                // whose description2 already exists overwrites that row. A failed
                                // row is only logged, and the Success alert still follows.
                                _sqLiteConnection.InsertOrReplace(item);
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine($"SQLite Insert Error: {ex.Message}");
                            }
                        }

                        // Index creation in try-catch
                        try
                        {
                            // IF NOT EXISTS lets every sync run these statements again without
                            // error. They run only after a non-empty download.
                            _sqLiteConnection.Execute("CREATE INDEX IF NOT EXISTS IX_inventory_main_description2 ON inventory_main(description2)");
                            _sqLiteConnection.Execute("CREATE INDEX IF NOT EXISTS IX_inventory_main_description ON inventory_main(description)");
                        }
                        catch (SQLiteException ex)
                        {
                            Console.WriteLine($"SQLite Index Error: {ex.Message}");
                        }

                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Success", "Data synced successfully.", "OK");
                    }
                    else
                    {
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Info", "No data found in the response.", "OK");
                    }
                }
                else
                {
                    // The method returns normally on this path too, so callers learn the outcome
                    // only through the alert.
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", $"HTTP request failed: {response.StatusCode}", "OK");
                }
            }
            catch (Exception ex)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", $"Unexpected error: {ex.Message}", "OK");
            }
            finally
            {
                activ.IsRunning = false;
            }
        }
    }
}
