// Stand-in for CommunityToolkit.Maui: its hosting calls, Toast (recorded through DeviceHost) and speech to text
// (the recognized text is what the host or a test handed in DeviceHost.SpokenTexts).
using System.Globalization;
using CommunityToolkit.Maui.Core;
using Microsoft.Maui;
using Microsoft.Maui.Hosting;

namespace CommunityToolkit.Maui
{
    public static class AppBuilderExtensions
    {
        /// <summary>
        /// Both calls return the builder untouched, while the real toolkit registers its services
        /// and handlers here.
        /// </summary>
        public static MauiAppBuilder UseMauiCommunityToolkit(this MauiAppBuilder builder) => builder;
        public static MauiAppBuilder UseMauiCommunityToolkitCore(this MauiAppBuilder builder) => builder;
    }
}

namespace CommunityToolkit.Maui.Core
{
    public enum ToastDuration { Short, Long }

    // The app keeps a field of it and calls nothing.
    public interface IPopupService { }

    public interface IToast
    {
        Task Show(CancellationToken token = default);
    }
}

namespace CommunityToolkit.Maui.Alerts
{
    public class Toast : IToast
    {
        public string Text { get; init; }
        public ToastDuration Duration { get; init; }
        public double TextSize { get; init; }

        public static IToast Make(string message, ToastDuration duration = ToastDuration.Short, double textSize = 14) =>
            new Toast { Text = message, Duration = duration, TextSize = textSize };

        /// <summary>
        /// Only the text is recorded, through DeviceHost.Toast; the duration, text size and token
        /// are not used, where the toolkit shows a platform toast.
        /// </summary>
        public Task Show(CancellationToken token = default)
        {
            DeviceHost.Toast(Text);
            return Task.CompletedTask;
        }
    }
}

namespace CommunityToolkit.Maui.Media
{
    public class SpeechToTextResult
    {
        public SpeechToTextResult(string text, Exception exception) { Text = text; Exception = exception; }
        public string Text { get; }
        public Exception Exception { get; }
        public bool IsSuccessful => Exception is null;
    }

    public interface ISpeechToText
    {
        bool IsListening { get; }
        Task<bool> RequestPermissions(CancellationToken cancellationToken = default);
        Task<SpeechToTextResult> ListenAsync(CultureInfo culture, IProgress<string> recognitionResult, CancellationToken cancellationToken = default);
        Task StopListenAsync(CancellationToken cancellationToken = default);
    }

    public sealed class SpeechToTextImplementation : ISpeechToText
    {
        CancellationTokenSource listening;

        public bool IsListening => listening != null;

        // The microphone is granted on this device.
        public Task<bool> RequestPermissions(CancellationToken cancellationToken = default) => Task.FromResult(true);

        // Listens until something is said (handed), it is stopped, or 5 s of silence; the words come through the progress, then the result.
        public async Task<SpeechToTextResult> ListenAsync(CultureInfo culture, IProgress<string> recognitionResult, CancellationToken cancellationToken = default)
        {
            // culture is not used: the words come from DeviceHost.SpokenTexts, not from
            // recognizing speech in that culture as the toolkit does.
            using var stop = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            listening = stop;
            DeviceHost.Log("[microphone] listening");
            try
            {
                for (var waited = 0; waited <= 5000; waited += 100)
                {
                    if (DeviceHost.SpokenTexts.TryDequeue(out var text))
                    {
                        foreach (var word in text.Split(' ', StringSplitOptions.RemoveEmptyEntries)) recognitionResult?.Report(word);
                        return new SpeechToTextResult(text, null);
                    }
                    await Task.Delay(100, stop.Token);
                }
            }
            catch (OperationCanceledException) { }
            finally { if (listening == stop) listening = null; }
            return new SpeechToTextResult(null, new Exception("No speech was recognized"));
        }

        public Task StopListenAsync(CancellationToken cancellationToken = default)
        {
            listening?.Cancel();
            return Task.CompletedTask;
        }
    }

    public static class SpeechToText
    {
        public static ISpeechToText Default { get; } = new SpeechToTextImplementation();
        public static Task<bool> RequestPermissions(CancellationToken cancellationToken = default) => Default.RequestPermissions(cancellationToken);
        public static Task<SpeechToTextResult> ListenAsync(CultureInfo culture, IProgress<string> recognitionResult, CancellationToken cancellationToken = default) =>
            Default.ListenAsync(culture, recognitionResult, cancellationToken);
        public static Task StopListenAsync(CancellationToken cancellationToken = default) => Default.StopListenAsync(cancellationToken);
    }
}

// Namespaces the app names in `using`s but takes nothing from.
namespace CommunityToolkit.Maui.Views { internal static class NamespaceMarker { } }
namespace CommunityToolkit.Maui.Converters
{
    public class InvertedBoolConverter : Microsoft.Maui.Controls.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) => value is not true;
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) => value is not true;
    }
}
namespace CommunityToolkit.Maui.Platform { internal static class NamespaceMarker { } }
