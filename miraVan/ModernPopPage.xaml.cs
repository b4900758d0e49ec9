/*
 * Shows one inventory item in a modal page and lets the user change its price, delete it or attach
 * an image. The item is identified by the name shown in description2, parsed from the suggestion
 * text passed in, together with the static company id in CompanyInfoClass. Price changes and
 * deletes first call a server endpoint, then empty the local inventory_main table and refill it
 * through fetchinventory_helper before closing the page. Attaching an image uploads the picked
 * file as multipart form data and writes the returned image_url and the raw bytes into the
 * matching local row.
 */
using System;
using System.Linq;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using miraVan.Classes;
using Xamarin.Forms.Internals;
using System.Threading.Tasks;
using miraVan.SQLite;
using Xamarin.Essentials;

namespace miraVan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ModernPopPage : ContentPage
    {
        /// <summary>
        /// Obtained once in the constructor from the iSQLite dependency service; used for every
        /// local read and write and handed to the fetch helper.
        /// </summary>
        private readonly global::SQLite.SQLiteConnection _sqLiteConnection;
        public string PassedText { get; set; }
        public string PassedText2 { get; set; }
        /// <summary>
        /// Raw suggestion text as passed to the constructor; Getitemname reparses it.
        /// </summary>
        public string varglobalsuggestion { get; set; }
        /// <summary>
        /// Starts as the parsed item name; DeleteRecord and Getitemname overwrite it.
        /// </summary>
        public string globaldescription2 { get; set; }

        /// <summary>
        /// passedText is cut at the first "-|-", so "Widget A -|- 12" shows "Widget A" in
        /// description2; passedText2 goes unchanged into PriceEntry.
        /// </summary>
        public ModernPopPage(string passedText, string passedText2)
        {
            InitializeComponent();
            _sqLiteConnection = DependencyService.Get<iSQLite>().GetConnection();
            varglobalsuggestion = passedText;
            var itemName = ExtractItemName(passedText);
            description2.Text = itemName;
            globaldescription2 = itemName;
            PriceEntry.Text = passedText2;
        }

        /// <summary>
        /// Sends company id, item name and price as term1, term2 and term3 of a GET request. With
        /// an empty company id no request is made and nothing is shown. A failed status only raises
        /// an alert and does not throw, so change_price still goes on to clear and refetch.
        /// </summary>
        public async Task updatesellingprice()
        {
            string companyxid = CompanyInfoClass.companyxid_class;
            string vardescription2 = description2.Text;

            // Determine newPrice from PriceEntry, not the PassedText2 property
            string newPrice = PriceEntry.Text;

            if (!string.IsNullOrEmpty(companyxid))
            {
                HttpClient httpClient = new HttpClient();
                // Null name or price become empty strings before escaping; the base address goes
                // through CompanyInfoClass.ServerUrl before the terms are appended.
                string url = CompanyInfoClass.ServerUrl("https://www.inventory-server.example/update_sellingprice.ashx?term1=") + Uri.EscapeDataString(companyxid) + "&term2=" + Uri.EscapeDataString(vardescription2 ?? "") + "&term3=" + Uri.EscapeDataString(newPrice ?? "");
                var response = await httpClient.GetAsync(url);
                if (!response.IsSuccessStatusCode)
                {
                    await DisplayAlert("Contact your software vendor", "Error code IPAM del 00218", "OK");
                }
            }
        }

        private void Button_Clicked_1(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Copies the first companyinfo row into the static CompanyInfoClass fields, turning null
        /// columns into empty strings. With no rows the static fields keep their earlier values;
        /// errors are only written to the console.
        /// </summary>
        public void LoadCompanyInfo()
        {
            try
            {
                var companyRows = _sqLiteConnection.Table<Models.companyinfo>().ToList();
                if (companyRows.Any())
                {
                    var company = companyRows.First();
                    CompanyInfoClass.companyxid_class = company.companyxid ?? "";
                    CompanyInfoClass.companyx_class = company.companyx ?? "";
                    CompanyInfoClass.address_class = company.address ?? "";
                    CompanyInfoClass.telephone_class = company.telephone ?? "";
                    CompanyInfoClass.email_class = company.email ?? "";
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error in Loading company Info : {ex.Message}");
            }
        }

        /// <summary>
        /// Deletes every inventory_main row and then runs VACUUM to shrink the database file. An
        /// empty table only produces an info alert. Errors are shown rather than rethrown, so
        /// callers continue to the fetch step.
        /// </summary>
        public async Task CountAndClearDatabaseAsync()
        {
            try
            {
                int recordCount = _sqLiteConnection.Table<Models.inventory_main>().Count();
                if (recordCount > 0)
                {
                    _sqLiteConnection.Execute("DELETE FROM inventory_main");
                    _sqLiteConnection.Execute("VACUUM");
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Info", "No records found in the database.", "OK");
                }
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("Error", "Error while counting or clearing the database: " + ex.Message, "OK");
            }
        }

        /// <summary>
        /// Acts only when splitting on "-|-" leaves exactly two non-empty parts. For "Bolt. -|-5"
        /// the first split gives ["Bolt. ", "5"] and the second split on ". -|-" gives ["Bolt",
        /// "5"], so globaldescription2 becomes "Bolt". Without ". -|-" in the text, the first
        /// element of the second split is the whole string.
        /// </summary>
        public async Task Getitemname()
        {
            string inputString = varglobalsuggestion;

            // Split the input string by "-|-"
            string[] stringArray = inputString.Split(new string[] { "-|-" }, StringSplitOptions.RemoveEmptyEntries);

            // Split the input string by ". -|-"
            string[] stringArray2 = inputString.Split(new string[] { ". -|-" }, StringSplitOptions.RemoveEmptyEntries);

            // Check if the first split has two parts
            if (stringArray.Length == 2)
            {
                // Extract the first part after splitting by ". -|-"
                string part1 = stringArray2[0].Trim();

                // Extract the second part after splitting by "-|-"
                string part2 = stringArray[1].Trim();
                globaldescription2 = part1;
            }
        }

        /// <summary>
        /// Returns the trimmed text before the first non-empty "-|-" segment; null or empty input
        /// gives an empty string. Empty segments are dropped, so "-|-X-|-Y" yields "X". Input that
        /// is only "-|-" splits to nothing and comes back unchanged.
        /// </summary>
        public string ExtractItemName(string inputString)
        {
            if (string.IsNullOrEmpty(inputString))
                return string.Empty;

            // Split the input string by "-|-"
            string[] stringArray = inputString.Split(new string[] { "-|-" }, StringSplitOptions.RemoveEmptyEntries);

            // Check if the string was split
            if (stringArray.Length > 0)
                return stringArray[0].Trim();

            // Return the full string if no splitting occurred
            return inputString.Trim();
        }

        /// <summary>
        /// Deletes the item on the server by company id and the name in description2; with an empty
        /// name no request is sent. A failed status shows an alert but does not throw, so
        /// DeleteButton still clears and refetches.
        /// </summary>
        public async Task DeleteRecord()
        {
            string companyxid = CompanyInfoClass.companyxid_class;
            string vardescription2 = description2.Text;
            globaldescription2 = description2.Text;

            await DisplayAlert("test", globaldescription2, "ok");
            if (!string.IsNullOrEmpty(vardescription2))
            {
                HttpClient httpClient = new HttpClient();
                string url = CompanyInfoClass.ServerUrl("https://www.inventory-server.example/delete_inventory_mobile.ashx?companyxid=") + Uri.EscapeDataString(companyxid ?? "") + "&description2=" + Uri.EscapeDataString(vardescription2);
                var response = await httpClient.GetAsync(url);
                if (!response.IsSuccessStatusCode)
                {
                    await DisplayAlert("Contact your software vendor", "Error code IPAM del 00218", "OK");
                }
            }
        }

        // Attach image flow (pick -> upload multipart)
        private async void AttachImage_Clicked(object sender, EventArgs e)
        {
            // Without internet the message is shown and also copied to the clipboard.
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                var msg = "You need internet to upload an image";
                await Clipboard.SetTextAsync(msg);
                await DisplayAlert("Network", msg + "\n\n(Copied to clipboard)", "OK");
                return;
            }

            try
            {
                // The finally block turns the indicator off again on every exit, including a
                // cancelled pick.
                activ.IsRunning = true;

                // Pick a file
                var result = await FilePicker.PickAsync(new PickOptions
                {
                    PickerTitle = "Choose product image",
                    FileTypes = FilePickerFileType.Images
                });
                // A cancelled pick returns without any message.
                if (result == null) return;

                byte[] fileBytes;
                // The whole file is buffered because its bytes are needed twice: for the upload
                // and for the local image_bytes column.
                using (var stream = await result.OpenReadAsync())
                using (var ms = new System.IO.MemoryStream())
                {
                    await stream.CopyToAsync(ms);
                    fileBytes = ms.ToArray();
                }

                // Prepare values
                string companyxid = CompanyInfoClass.companyxid_class; // set on company load
                string desc2 = description2.Text;

                // Upload as multipart
                using (var http = new HttpClient())
                using (var content = new MultipartFormDataContent())
                {
                    // Form field names sent are companyxid, description2 and image.
                    content.Add(new StringContent(companyxid), "companyxid");
                    content.Add(new StringContent(desc2), "description2");

                    var ms = new System.IO.MemoryStream(fileBytes);
                    var streamContent = new StreamContent(ms);
                    // The MIME type comes from the lower-cased extension: "Photo.JPG" gives ".jpg"
                    // and image/jpeg; any other extension is sent as application/octet-stream.
                    var ext = System.IO.Path.GetExtension(result.FileName ?? "").ToLowerInvariant();
                    string mime = "application/octet-stream";
                    if (ext == ".jpg" || ext == ".jpeg") mime = "image/jpeg";
                    else if (ext == ".png") mime = "image/png";
                    else if (ext == ".gif") mime = "image/gif";
                    else if (ext == ".webp") mime = "image/webp";
                    streamContent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(mime);

                    // With no file name from the picker, "upload" plus the extension is used.
                    content.Add(streamContent, "image", string.IsNullOrEmpty(result.FileName) ? $"upload{ext}" : result.FileName);

                    var resp = await http.PostAsync(CompanyInfoClass.ServerUrl("https://www.inventory-server.example/uploadinventoryimage.ashx"), content);
                    // The body is read before the status check so both the error path and the
                    // success path can use it.
                    var body = await resp.Content.ReadAsStringAsync();
                    if (!resp.IsSuccessStatusCode)
                    {
                        string msg;
                        try
                        {
                            // A JSON error body supplies its "message", falling back to the reason
                            // phrase when that key is missing; a non-JSON body is shown as status
                            // code plus raw text.
                            var err = Newtonsoft.Json.Linq.JObject.Parse(body);
                            msg = "Server error: " + ((string)err["message"] ?? resp.ReasonPhrase);
                        }
                        catch
                        {
                            msg = $"HTTP {(int)resp.StatusCode}: {body}";
                        }
                        await Clipboard.SetTextAsync(msg);
                        await DisplayAlert("Upload failed", msg + "\n\n(Copied to clipboard)", "OK");
                        return;
                    }

                    // parse returned JSON
                    string encoded = null;
                    try
                    {
                        var json = Newtonsoft.Json.Linq.JObject.Parse(body);
                        // A missing "image_url" key leaves encoded null, and null is what gets
                        // stored. A non-JSON body returns before the local save, leaving the local
                        // row unchanged.
                        encoded = (string)json["image_url"];
                    }
                    catch
                    {
                        var msg = "Unexpected server response: " + body;
                        await Clipboard.SetTextAsync(msg);
                        await DisplayAlert("Upload", msg + "\n\n(Copied to clipboard)", "OK");
                        return;
                    }

                    // Save to local SQLite: locate the row and update columns
                    var row = _sqLiteConnection.Table<Models.inventory_main>().FirstOrDefault(r => r.description2 == desc2);
                    if (row != null)
                    {
                        // The timestamp is UTC in the "o" round-trip format. Both updates match on
                        // description2, so every row with that name is changed.
                        _sqLiteConnection.Execute("UPDATE inventory_main SET image_url = ?, image_updated_at = ? WHERE description2 = ?", encoded, DateTime.UtcNow.ToString("o"), desc2);
                        _sqLiteConnection.Execute("UPDATE inventory_main SET image_bytes = ? WHERE description2 = ?", fileBytes, desc2);
                    }

                    await DisplayAlert("Image", "Image attached to item", "OK");
                    // The modal closes only on the success path; every error path returns or falls
                    // into the catch and leaves the page open.
                    await Navigation.PopModalAsync();
                }
            }
            catch (Exception ex)
            {
                // The full exception text, including the stack trace, is shown and copied.
                var msg = ex.ToString();
                await Clipboard.SetTextAsync(msg);
                await DisplayAlert("Error", msg + "\n\n(Copied to clipboard)", "OK");
            }
            finally
            {
                activ.IsRunning = false;
            }
        }


        /// <summary>
        /// The order is: server update, then emptying the local table, then refetching from the
        /// server with the indicator passed along, then the alert and closing the page. The price
        /// is read from PriceEntry at the time of the update, so edits made in the page are used.
        /// </summary>
        private async void change_price(object sender, EventArgs e)
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await DisplayAlert("Network", "You need internet to perform this operation", "OK");
                return;
            }
        
            // The confirmation is shown through Application.Current.MainPage rather than this
            // page.
            var answer2 = await Application.Current.MainPage.DisplayAlert("Confirm PRICE Change", "Would you like to change price?", "Yes", "No");
            if (answer2)
            {
                activ.IsRunning = true;
                try
                {
                    await updatesellingprice();
                    await CountAndClearDatabaseAsync();
                    await fetchinventory_helper.FetchAndSaveDataAsync(_sqLiteConnection, activ);
                    await DisplayAlert("Update", "Record updated", "OK");
                    // The indicator is stopped before the page is popped. The catch block also
                    // stops it.
                    activ.IsRunning = false;
                    //pop modale
                    await Navigation.PopModalAsync();
                }
                catch (Exception ex)
                {
                    var msg = ex.ToString();
                    await Clipboard.SetTextAsync(msg);
                    await DisplayAlert("Error", msg + "\n\n(Copied to clipboard)", "OK");
                    activ.IsRunning = false;
                }

            }
        }


        /// <summary>
        /// Same sequence as change_price, with DeleteRecord as the server step.
        /// </summary>
        private async void DeleteButton(object sender, EventArgs e)
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await DisplayAlert("Network", "You need internet to perform this operation", "OK");
                return;
            }

            var answer = await Application.Current.MainPage.DisplayAlert("Confirm Delete Item", "Would you like to Delete Item?", "Yes", "No");
            if (answer)
            {
                activ.IsRunning = true;
                try
                {
                    await DeleteRecord();
                    await CountAndClearDatabaseAsync();
                    await fetchinventory_helper.FetchAndSaveDataAsync(_sqLiteConnection, activ);
                    await DisplayAlert("Delete", "Record deleted", "OK");
                    activ.IsRunning = false;
                    //pop modale
                    await Navigation.PopModalAsync();
                }
                catch (Exception ex)
                {
                    var msg = ex.ToString();
                    await Clipboard.SetTextAsync(msg);
                    await DisplayAlert("Error", msg + "\n\n(Copied to clipboard)", "OK");
                    activ.IsRunning = false;
                }
            }
        }

        private async void CloseButton_Clicked(object sender, EventArgs e)
        {
            // Closes the page without sending anything or changing local data.
            await Navigation.PopModalAsync();
        }
    }
}
