/*
 * Printer entry used by IBluetoothPrinterService: display title plus MAC address.
 */
namespace miraVan.Models
{
    public class DeviceInfo
    {
        public string Title { get; set; }
        public string MacAddress { get; set; }
    }
}
