// Stand-in for MAUI Essentials application model: main thread, browser, permissions, current activity.
using System.Collections.Concurrent;

namespace Microsoft.Maui.ApplicationModel;

// One main thread, as on a device: the thread that starts the app (DeviceHost.BecomeMainThread). Work sent to it from any
// other thread waits in a queue, in order, until the host runs it (DeviceHost.RunMainThread); on it, work runs at once.
// As on a device, the main thread gets to work sent from another thread after that thread's burst of work, and before a
// request that thread then sends goes out (a phone's network is slower than its main thread).
public static class MainThread
{
    static readonly BlockingCollection<Action> Queue = new();
    static Thread _main;
    static long _queued, _ran;
    static int _waiting;

    public static bool IsMainThread => _main == null || _main == Thread.CurrentThread;

    public static void BeginInvokeOnMainThread(Action action)
    {
        if (IsMainThread) action();
        else Enqueue(action);
    }

    public static Task InvokeOnMainThreadAsync(Action action) => InvokeOnMainThreadAsync(() => { action(); return true; });
    public static Task InvokeOnMainThreadAsync(Func<Task> action) => InvokeOnMainThreadAsync<Task>(action).Unwrap();

    public static Task<T> InvokeOnMainThreadAsync<T>(Func<T> func)
    {
        var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
        BeginInvokeOnMainThread(() => { try { done.SetResult(func()); } catch (Exception e) { done.SetException(e); } });
        return done.Task;
    }

    static void Enqueue(Action action)
    {
        Queue.Add(action);
        Interlocked.Increment(ref _queued);
    }

    // The calling thread becomes the main thread of a newly started app: awaits on it resume on it.
    internal static void Become()
    {
        while (Queue.TryTake(out _)) Interlocked.Increment(ref _ran);
        _main = Thread.CurrentThread;
        SynchronizationContext.SetSynchronizationContext(new MainThreadContext());
    }

    // Waits up to waitMs for work; takes the burst it belongs to (until 5 ms pass with no more, or another thread waits
    // for the main thread), then runs it in order. False when none came.
    internal static bool RunPending(int waitMs)
    {
        if (!Queue.TryTake(out var action, waitMs)) return false;
        var burst = new List<Action> { action };
        while (Volatile.Read(ref _waiting) == 0 ? Queue.TryTake(out action, 5) : Queue.TryTake(out action)) burst.Add(action);
        foreach (var a in burst)
        {
            try { a(); }
            catch (Exception e) { DeviceHost.Log("[error] main thread: " + e); }
            Interlocked.Increment(ref _ran);
        }
        return true;
    }

    // Off the main thread: waits (at most a second) until the main thread has run the work queued so far.
    internal static void CatchUp()
    {
        if (IsMainThread) return;
        var target = Interlocked.Read(ref _queued);
        Interlocked.Increment(ref _waiting);
        SpinWait.SpinUntil(() => Interlocked.Read(ref _ran) >= target, 1000);
        Interlocked.Decrement(ref _waiting);
    }

    sealed class MainThreadContext : SynchronizationContext
    {
        public override void Post(SendOrPostCallback d, object state) => Enqueue(() => d(state));
        public override void Send(SendOrPostCallback d, object state) => InvokeOnMainThreadAsync(() => d(state)).Wait();
        public override SynchronizationContext CreateCopy() => this;
    }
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
