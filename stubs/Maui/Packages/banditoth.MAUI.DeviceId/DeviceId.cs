// Stand-in for banditoth.MAUI.DeviceId: a device id made once and kept in its own preferences file (as ANDROID_ID, it outlives Preferences.Clear()).
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.Storage;

namespace banditoth.MAUI.DeviceId
{
    public class DeviceIdProvider
    {
        public string GetDeviceId()
        {
            var id = Preferences.Get("DeviceId", "", "banditoth.deviceid");
            if (id == "") Preferences.Set("DeviceId", id = Guid.NewGuid().ToString("N")[..16], "banditoth.deviceid");
            return id;
        }
    }

    public static class DeviceIdHostingExtensions
    {
        public static MauiAppBuilder ConfigureDeviceIdProvider(this MauiAppBuilder builder)
        {
            builder.Services.AddSingleton<DeviceIdProvider>();
            return builder;
        }
    }
}
