/*
 * Holds the current tab index in a bindable object whose constructor does nothing.
 */
using miraVan.Views;
using Xamarin.Forms;

namespace miraVan.Model
{
    public partial class GraphModel : BindableObject
    {
        int _current;
        /// <summary>
        /// currentTab
        /// </summary>
        public int Current
        {
            get { return _current; }
            set
            {
                // Stores only a differing value, and raises no change notification.
                if (_current != value)
                {
                    _current = value;
                }
            }
        }

        public GraphModel()
        {


        }
    }
}
