// Stand-in for MAUI Essentials devices: an Android phone (1080 x 2340, density 2.75), its vibrator and its location.
namespace Microsoft.Maui.Devices
{
    public readonly record struct DevicePlatform(string Name)
    {
        public static DevicePlatform Android { get; } = new("Android");
        public static DevicePlatform iOS { get; } = new("iOS");
        public override string ToString() => Name;
    }

    public interface IDeviceInfo
    {
        DevicePlatform Platform { get; }
        Version Version { get; }
    }

    public static class DeviceInfo
    {
        sealed class Phone : IDeviceInfo
        {
            public DevicePlatform Platform => DevicePlatform.Android;
            public Version Version => new(14, 0);
        }

        public static IDeviceInfo Current { get; } = new Phone();
        public static DevicePlatform Platform => Current.Platform;
    }

    public readonly record struct DisplayInfo(double Width, double Height, double Density);

    public static class DeviceDisplay
    {
        public static DisplayInfo MainDisplayInfo { get; } = new(1080, 2340, 2.75);
    }

    public interface IVibration
    {
        void Vibrate(TimeSpan duration);
    }

    // Nothing to shake here.
    public static class Vibration
    {
        sealed class Motor : IVibration
        {
            public void Vibrate(TimeSpan duration) { }
        }

        public static IVibration Default { get; } = new Motor();
    }
}

namespace Microsoft.Maui.Devices.Sensors
{
    public class Location
    {
        public Location(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    // Where the host or a test says the device is; null when no location was handed.
    public static class Geolocation
    {
        static Task<Location> Here() =>
            Task.FromResult(DeviceHost.Location is { } l ? new Location(l.Latitude, l.Longitude) : null);

        public static Task<Location> GetLastKnownLocationAsync() => Here();
        public static Task<Location> GetLocationAsync() => Here();
    }
}

namespace Microsoft.Maui.Networking
{
    public enum NetworkAccess { Unknown, None, Local, ConstrainedInternet, Internet }

    public static class Connectivity
    {
        // Internet unless a test says otherwise (stand-in setter).
        public static NetworkAccess NetworkAccess { get; set; } = NetworkAccess.Internet;
    }
}

namespace Microsoft.Maui.Media
{
    // The app names this namespace (global using) but calls nothing in it.
    internal static class NamespaceMarker { }
}
