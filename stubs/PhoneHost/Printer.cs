// Stand-in for the phone's Bluetooth receipt printer (the Android head's IBluetoothPrinterService): it offers the
// printers named with --printer (paired devices), and what the app prints is written to the screen output between
// "--- printed on NAME ---" and "--- end ---", with the ESC/POS control sequences left out.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using miraVan;
using miraVan.Models;

namespace PhoneHost
{
    sealed class PrinterStandIn : IBluetoothPrinterService
    {
        readonly List<DeviceInfo> paired;
        readonly Action<string> print;
        DeviceInfo current;

        public PrinterStandIn(IEnumerable<string> names, Action<string> print)
        {
            paired = names.Select((name, i) => new DeviceInfo { Title = name, MacAddress = $"00:11:22:33:44:{i + 1:X2}" }).ToList();
            this.print = print;
        }

        public DeviceInfo GetCurrentDevice() => current;

        public List<DeviceInfo> GetAvailableDevices() =>
            paired.Select(d => new DeviceInfo { Title = d.Title, MacAddress = d.MacAddress }).ToList();

        public bool SetCurrentDevice(string printerName)
        {
            var device = paired.FirstOrDefault(d => d.Title == printerName);
            if (device == null)
                return false;
            current = device;
            return true;
        }

        public bool ConnectToPrinter() => current != null;

        public void PrintText(string content) => Print(Readable(content ?? ""));

        public void PrintQR(string content) => Print("[QR code: " + content + "]");

        void Print(string text)
        {
            if (current == null)
            {
                print("(print with no printer selected: nothing printed)");
                return;
            }
            print($"--- printed on {current.Title} ---");
            print(text.TrimEnd('\n'));
            print("--- end ---");
        }

        // Drops ESC/POS commands (ESC x n..., GS x n...) and other control characters; a paper cut is shown.
        static string Readable(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if ((c == '\x1B' || c == '\x1D') && i + 1 < s.Length)
                {
                    char command = s[++i];
                    int parameters = c == '\x1B' && (command == '@' || command == '2') ? 0 : 1;
                    if (c == '\x1D' && command == 'V')
                    {
                        if (i + 1 < s.Length && (s[i + 1] == 'A' || s[i + 1] == 'B'))
                            parameters = 2;
                        sb.Append("\n(cut)\n");
                    }
                    i += parameters;
                }
                else if (c == '\n' || c == '\t' || c >= ' ')
                    sb.Append(c);
            }
            return sb.ToString();
        }
    }
}
