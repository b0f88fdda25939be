// Stand-in for MAUI Essentials application model: main thread, browser, permissions, current activity.
namespace Microsoft.Maui.ApplicationModel;

public static class MainThread
{
    // One thread here: everything runs at once.
    public static void BeginInvokeOnMainThread(Action action) => action();
    public static Task InvokeOnMainThreadAsync(Action action) { action(); return Task.CompletedTask; }
    public static Task InvokeOnMainThreadAsync(Func<Task> action) => action();
}

public static class Browser
{
    public static Task<bool> OpenAsync(string uri) { DeviceHost.Open(uri); return Task.FromResult(true); }
    public static Task<bool> OpenAsync(Uri uri) => OpenAsync(uri.OriginalString);
}

public static class Permissions
{
    // The system's camera question; asked again while not granted, as Android does until "don't ask again".
    internal static async Task<bool> AskCameraAsync()
    {
        if (DeviceHost.CameraPermission != true)
            DeviceHost.CameraPermission = await DeviceHost.ShowDialog("permission", "Camera",
                "Allow the app to take pictures and record video?", "Allow", "Deny") == "Allow";
        return DeviceHost.CameraPermission == true;
    }
}

public static class Platform
{
    public static global::Android.App.Activity CurrentActivity { get; internal set; }
}
