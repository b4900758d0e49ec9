using System.Globalization;

namespace miraVan.Services
{
    // Implemented by the phone head: switches the platform's language.
    public interface ILocalize
    {
        void SetLanguage(CultureInfo ci);
    }
}
