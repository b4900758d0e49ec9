/*
 * A modal page that asks whether to reprint a receipt. On opening it reads the saved paper width
 * from the SQLite PrinterTable row tagged "set_printer" and checks the matching radio button.
 * Checking a radio button rewrites that row. Yes sends the receipt text to the Bluetooth printer
 * service, and No closes the modal.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using miraVan.SQLite;
using SQLite;
using miraVan.Models;

namespace miraVan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReprintPopup : ContentPage
    {
        private readonly string _receiptText;
        private readonly SQLiteConnection _sqLiteConnection;

        private bool _printing;

        public ReprintPopup(string receiptText)
        {
            InitializeComponent();
            _receiptText = receiptText;
            _sqLiteConnection = DependencyService.Get<iSQLite>().GetConnection();
            // Runs after InitializeComponent and after the connection is set, because it uses both
            // the radio buttons and the database.
            LoadPrinterSetting();
        }

        private void LoadPrinterSetting()
        {
            try
            {
                var setting = _sqLiteConnection.Table<PrinterTable>().FirstOrDefault(x => x.paperdescription == "set_printer");
                if (setting != null)
                {
                    // A stored value other than "58mm" or "80mm" leaves both buttons unchecked.
                    if (setting.papertype == "58mm")
                    {
                        Radio58mm.IsChecked = true;
                    }
                    else if (setting.papertype == "80mm")
                    {
                        Radio80mm.IsChecked = true;
                    }
                }
                else
                {
                    // With no saved row, 80mm is the default.
                    Radio80mm.IsChecked = true;
                }
            }
            catch (Exception)
            {
            }
        }

        private void OnPrinterSizeChanged(object sender, CheckedChangedEventArgs e)
        {
            // CheckedChanged also fires for the button being unchecked, so only the newly checked
            // one saves.
            if (!e.Value) return;

            var radio = sender as RadioButton;
            if (radio == null) return;

            // Content "58mm" maps to "58mm"; any content without "58" maps to "80mm".
            var paperType = radio.Content.ToString().Contains("58") ? "58mm" : "80mm";
            SavePrinterSetting(paperType);
        }

        private void SavePrinterSetting(string paperType)
        {
            try
            {
                // Every old "set_printer" row is deleted before the insert, so a successful save
                // leaves exactly one. Errors are swallowed, and a failure partway can leave none.
                var oldSettings = _sqLiteConnection.Table<PrinterTable>().Where(x => x.paperdescription == "set_printer").ToList();
                foreach (var item in oldSettings)
                {
                    _sqLiteConnection.Delete(item);
                }

                var setting = new PrinterTable
                {
                    papertype = paperType,
                    paperdescription = "set_printer"
                };
                _sqLiteConnection.Insert(setting);
            }
            catch (Exception)
            {
            }
        }

        private async void Yes_Clicked(object sender, EventArgs e)
        {
            // The flag and the disabled button block repeat taps. The finally block resets both
            // whether printing succeeds or throws.
            if (_printing) return;
            _printing = true;
            try
            {
                YesButton.IsEnabled = false;
                DependencyService.Get<IBluetoothPrinterService>().PrintText(_receiptText);
            }
            catch (Exception ex)
            {
                await DisplayAlert("Print Error", ex.Message, "OK");
            }
            finally
            {
                YesButton.IsEnabled = true;
                _printing = false;
            }
        }

        private async void No_Clicked(object sender, EventArgs e)
        {
            // Only No closes the page; Yes leaves it open for another print.
            await Navigation.PopModalAsync();
        }
    }
}
