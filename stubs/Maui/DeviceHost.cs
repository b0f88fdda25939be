// Stand-in only: what the device shows and hands to the app, for the device host (stubs/Phone) and the tests.
// Dialogs, toasts, opened addresses and errors are recorded here; the camera, microphone, photo picker and
// location return what the host or a test handed them, and nothing when none was handed.
using System.Collections.Concurrent;

namespace Microsoft.Maui
{
    /// <summary>An open dialog: its task completes when the host or a test answers it.</summary>
    public sealed class HostDialog
    {
        readonly TaskCompletionSource<string> _answer = new(TaskCreationOptions.RunContinuationsAsynchronously);

        public HostDialog(string kind, string title, string message, string[] buttons)
        {
            Kind = kind; Title = title; Message = message; Buttons = buttons;
        }

        public string Kind { get; }
        public string Title { get; }
        public string Message { get; }
        public string[] Buttons { get; }
        public Task<string> Answered => _answer.Task;

        /// <summary>Answers with a button's text (or, for a prompt, the text typed; null cancels).</summary>
        public void Answer(string button)
        {
            lock (DeviceHost.Dialogs) DeviceHost.Dialogs.Remove(this);
            _answer.TrySetResult(button);
        }

        public override string ToString() =>
            $"[{Kind}] {Title}: {Message} ({string.Join(" | ", Buttons.Where(b => b != null))})";
    }

    public static class DeviceHost
    {
        /// <summary>Every line the device shows besides the screen: dialogs, toasts, opened addresses, errors.</summary>
        public static event Action<string> Output;

        public static readonly List<HostDialog> Dialogs = new();
        public static readonly List<string> OpenedAddresses = new();
        public static readonly List<string> Toasts = new();

        /// <summary>What the camera, the photo picker and the microphone hand back next.</summary>
        public static readonly ConcurrentQueue<string> Photos = new();
        public static readonly ConcurrentQueue<string> SpokenTexts = new();

        /// <summary>Where the device is; null when no location is handed.</summary>
        public static (double Latitude, double Longitude)? Location { get; set; }

        /// <summary>Whether the app has camera permission; null until the person answered.</summary>
        public static bool? CameraPermission { get; set; }

        /// <summary>Set when the app finished itself (ActivityCompat.FinishAffinity).</summary>
        public static bool Closed { get; set; }

        public static HostDialog LastDialog
        {
            get { lock (Dialogs) return Dialogs.LastOrDefault(); }
        }

        public static Task<string> ShowDialog(string kind, string title, string message, params string[] buttons)
        {
            var dialog = new HostDialog(kind, title, message, buttons);
            lock (Dialogs) Dialogs.Add(dialog);
            Log(dialog.ToString());
            return dialog.Answered;
        }

        public static void Toast(string text)
        {
            lock (Toasts) Toasts.Add(text);
            Log("[toast] " + text);
        }

        public static void Open(string address)
        {
            lock (OpenedAddresses) OpenedAddresses.Add(address);
            Log("[opened] " + address);
        }

        public static void Log(string line) => Output?.Invoke(line);

        /// <summary>Makes the calling thread the main thread of the app it starts, as the thread that starts an app is.</summary>
        public static void BecomeMainThread() => ApplicationModel.MainThread.Become();

        /// <summary>Runs the work queued for the main thread, waiting up to waitMs for the first; false when none came.</summary>
        public static bool RunMainThread(int waitMs = 0) => ApplicationModel.MainThread.RunPending(waitMs);

        /// <summary>Off the main thread, before a request goes out: waits until the main thread has run the work queued so far.</summary>
        public static void CatchUpMainThread() => ApplicationModel.MainThread.CatchUp();

        /// <summary>Forgets what the last run left: dialogs, records and handed inputs.</summary>
        public static void Reset()
        {
            lock (Dialogs) Dialogs.Clear();
            lock (OpenedAddresses) OpenedAddresses.Clear();
            lock (Toasts) Toasts.Clear();
            Photos.Clear(); SpokenTexts.Clear();
            Location = null; CameraPermission = null; Closed = false;
        }
    }
}
