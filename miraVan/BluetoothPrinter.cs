/*
 * Plain data holder pairing a printer name with its address.
 */
namespace miraVan
{
    public class BluetoothPrinter
    {
        public string Name { get; set; }      
        public string Address { get; set; }

        /// <summary>
        /// Both properties stay null until the caller sets them.
        /// </summary>
        public BluetoothPrinter()
        {

        }
    }
}
