using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace miraVan.Services
{
    // The scroll view to keep at its end, and the event that asks for it.
    public static class ScrollToEnd
    {
        public static ScrollView view;

        public static event Action<Task> OnTriggered;
    }
}
