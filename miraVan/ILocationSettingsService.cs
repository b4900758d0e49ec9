/*
 * Contract for a platform service that opens the device's location settings.
 */
namespace miraVan
{
   public interface ILocationSettingsService
    {
        void OpenLocationSettings();
    }
}
