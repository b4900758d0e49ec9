/*
 * Alternative printer contract: lists BluetoothPrinter objects asynchronously, connects to one,
 * prints text.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace miraVan
{
    public interface IBluetoothPrinterService2
    {
        Task<List<BluetoothPrinter>> GetAvailablePrintersAsync();
        bool ConnectToPrinter(BluetoothPrinter printer);
        void PrintText(string text);
    }
}
