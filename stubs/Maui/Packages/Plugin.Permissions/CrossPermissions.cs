// Stand-in for Plugin.Permissions: opening the app's settings is recorded as the address "app-settings".
namespace Plugin.Permissions
{
    public class PermissionsImplementation
    {
        public bool OpenAppSettings()
        {
            Microsoft.Maui.DeviceHost.Open("app-settings");
            return true;
        }
    }

    public static class CrossPermissions
    {
        public static PermissionsImplementation Current { get; } = new();
    }
}
