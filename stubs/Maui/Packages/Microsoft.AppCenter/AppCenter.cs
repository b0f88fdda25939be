// Stand-in for Microsoft.AppCenter: Crashes.TrackError writes the exception to standard error and to DeviceHost.Log.
namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static bool Configured { get; private set; }
        /// <summary>
        /// This only sets Configured; the secret and services are ignored, whereas AppCenter starts
        /// them.
        /// </summary>
        public static void Start(string appSecret, params Type[] services) => Configured = true;
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics { }
}

namespace Microsoft.AppCenter.Crashes
{
    public class ErrorAttachmentLog { }

    public static class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null, params ErrorAttachmentLog[] attachments)
        {
            var where = properties == null ? "" : string.Join(", ", properties.Select(p => $"{p.Key}: {p.Value}")) + ": ";
            var text = "[error] " + where + exception;
            Console.Error.WriteLine(text);
            Microsoft.Maui.DeviceHost.Log(text);
        }
    }
}
