// Stand-in for the device half of Xamarin.Essentials (the served package's net10.0 build throws for every device
// call): only the members that miraVan calls, answering as a phone on this machine would. The phone host names the
// phone's photo in MediaPicker.PhotoPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Device state is answered with fixed values (Internet access, a portrait display, no
    /// location), and Preferences and Clipboard are held in memory.
    /// </summary>
    public enum NetworkAccess { Unknown, None, Local, ConstrainedInternet, Internet }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess => NetworkAccess.Internet;
    }

    public enum DisplayOrientation { Unknown, Portrait, Landscape }

    public readonly struct DisplayInfo
    {
        public DisplayInfo(DisplayOrientation orientation) => Orientation = orientation;

        public DisplayOrientation Orientation { get; }
    }

    public static class DeviceDisplay
    {
        public static DisplayInfo MainDisplayInfo => new DisplayInfo(DisplayOrientation.Portrait);
    }

    public static class Preferences
    {
        /// <summary>
        /// Values last only as long as the process, unlike Xamarin.Essentials, where preferences
        /// persist across app launches.
        /// </summary>
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public static string Get(string key, string defaultValue) =>
            values.TryGetValue(key, out var value) ? value : defaultValue;

        public static void Set(string key, string value) => values[key] = value;
    }

    public static class Clipboard
    {
        static string text;

        public static Task SetTextAsync(string value)
        {
            text = value;
            return Task.CompletedTask;
        }

        public static Task<string> GetTextAsync() => Task.FromResult(text);
    }

    public static class AppInfo
    {
        /// <summary>
        /// The body is empty, so nothing opens, whereas Xamarin.Essentials opens the app's settings
        /// page.
        /// </summary>
        public static void ShowSettingsUI()
        {
        }
    }

    public static class Permissions
    {
    }

    public enum GeolocationAccuracy { Default, Lowest, Low, Medium, High, Best }

    public class GeolocationRequest
    {
        public GeolocationRequest(GeolocationAccuracy accuracy) => DesiredAccuracy = accuracy;

        public GeolocationAccuracy DesiredAccuracy { get; set; }
    }

    public class Location
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public static class Geolocation
    {
        // A phone without a fix answers no location.
        public static Task<Location> GetLocationAsync(GeolocationRequest request) => Task.FromResult<Location>(null);
    }

    public class FeatureNotEnabledException : Exception
    {
    }

    public class FeatureNotSupportedException : Exception
    {
    }

    public class PermissionException : Exception
    {
    }

    public class FileResult
    {
        public FileResult(string fullPath)
        {
            FullPath = fullPath;
            FileName = Path.GetFileName(fullPath);
        }

        public string FullPath { get; }
        public string FileName { get; }

        public Task<Stream> OpenReadAsync() => Task.FromResult<Stream>(File.OpenRead(FullPath));
    }

    public class MediaPickerOptions
    {
        public string Title { get; set; }
    }

    public static class MediaPicker
    {
        // The picture the phone offers; null, as a user who cancels, when there is none.
        public static string PhotoPath { get; set; }

        public static Task<FileResult> PickPhotoAsync(MediaPickerOptions options = null) =>
            Task.FromResult(string.IsNullOrEmpty(PhotoPath) ? null : new FileResult(PhotoPath));
    }

    public class FilePickerFileType
    {
        public static readonly FilePickerFileType Images = new FilePickerFileType();
    }

    public class PickOptions
    {
        public string PickerTitle { get; set; }
        public FilePickerFileType FileTypes { get; set; }
    }

    public static class FilePicker
    {
        /// <summary>
        /// The options are ignored and MediaPicker's photo is returned, unlike Xamarin.Essentials,
        /// which shows a file picker.
        /// </summary>
        public static Task<FileResult> PickAsync(PickOptions options = null) => MediaPicker.PickPhotoAsync();
    }
}
