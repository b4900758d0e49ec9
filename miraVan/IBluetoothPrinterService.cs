/*
 * Platform contract for listing Bluetooth printers as DeviceInfo, choosing one by name,
 * connecting, and printing text or QR content.
 */
using miraVan.Classes;
using miraVan.Models;
using System.Collections.Generic;

namespace miraVan
{
    public interface IBluetoothPrinterService
    {
        DeviceInfo GetCurrentDevice();

        List<DeviceInfo> GetAvailableDevices();

        bool SetCurrentDevice(string printerName);

        bool ConnectToPrinter();

        void PrintText(string content);
        void PrintQR(string content);
    }
}
