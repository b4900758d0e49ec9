using System.Globalization;

namespace miraVan.Resx
{
    // The app's texts, in the culture that the language picker sets.
    public class AppResources
    {
        public static CultureInfo Culture { get; set; }

        public static string NotConnectedMessage => "No internet connection available.";
    }
}
