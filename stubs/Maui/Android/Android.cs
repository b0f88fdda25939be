// Stand-in for the Android (Mono.Android) types the app names outside `#if ANDROID`: activity, context, permissions, dialogs, views.
using Microsoft.Maui;

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string Camera = "android.permission.CAMERA";
        }
    }
}

namespace Android.OS
{
    public class Bundle { }
    public interface IBinder { }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute { }

    public enum JniHandleOwnership { DoNotTransfer, TransferLocalRef, TransferGlobalRef }
}

namespace Android.Content.PM
{
    public enum Permission { Denied = -1, Granted = 0 }
    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1 }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80, ScreenLayout = 0x100, UiMode = 0x200, ScreenSize = 0x400, SmallestScreenSize = 0x800, Density = 0x1000
    }
}

namespace Android.Content.Res
{
    public class Configuration
    {
        public Configuration() { }
        public Configuration(Configuration original) => FontScale = original.FontScale;
        public float FontScale { get; set; } = 1f;
        public void SetToDefaults() => FontScale = 1f;
    }

    public class Resources
    {
        public Resources(Configuration configuration) => Configuration = configuration;
        public Configuration Configuration { get; }
    }
}

namespace Android.Content
{
    using Android.Content.Res;

    public class Context
    {
        public const string InputMethodService = "input_method";
        public virtual Resources Resources { get; protected set; } = new(new Configuration());
        public virtual Context CreateConfigurationContext(Configuration overrideConfiguration) => new() { Resources = new(overrideConfiguration) };
        /// <summary>
        /// Only the input-method service name gives an object in this stub and every other name
        /// gives null, while Android returns the matching system service for each name it knows.
        /// </summary>
        public virtual object GetSystemService(string name) =>
            name == InputMethodService ? new Android.Views.InputMethods.InputMethodManager() : null;
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) => Which = which;
        public int Which { get; }
    }
}

namespace Android.App
{
    using Android.Content;
    using Android.Content.PM;
    using Android.OS;

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute { }

    public class Activity : Context
    {
        public Context BaseContext { get; private set; }
        public override Content.Res.Resources Resources => BaseContext?.Resources ?? base.Resources;
        public Android.Views.View CurrentFocus { get; set; }

        // Stand-in: what Android does to start the activity (attach the application's context, then OnCreate).
        public void PerformCreate(Context application, Bundle savedInstanceState = null)
        {
            AttachBaseContext(application);
            OnCreate(savedInstanceState);
        }

        protected virtual void AttachBaseContext(Context @base) => BaseContext = @base;
        protected virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
        public virtual void OnBackPressed() { }
        /// <summary>
        /// Runs the action at once on the calling thread, unlike Android, which queues it to the UI
        /// thread when called from another thread.
        /// </summary>
        public void RunOnUiThread(Action action) => action();
    }

    public class AlertDialog
    {
        // Shown through DeviceHost; the matching button's handler runs when the host or a test answers.
        public class Builder : IDisposable
        {
            string title, message, positive, negative;
            EventHandler<DialogClickEventArgs> onPositive, onNegative;

            public Builder(Context context) { }
            public Builder SetTitle(string title) { this.title = title; return this; }
            public Builder SetMessage(string message) { this.message = message; return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { positive = text; onPositive = handler; return this; }
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { negative = text; onNegative = handler; return this; }

            public AlertDialog Show()
            {
                var dialog = new AlertDialog();
                Answer(dialog);
                return dialog;
            }

            async void Answer(AlertDialog dialog)
            {
                var answer = await DeviceHost.ShowDialog("alert", title, message, positive, negative);
                if (answer == positive) onPositive?.Invoke(dialog, new DialogClickEventArgs(-1));
                else if (answer == negative) onNegative?.Invoke(dialog, new DialogClickEventArgs(-2));
            }

            public void Dispose() { }
        }
    }
}

namespace Android.Views
{
    using Android.Content;

    [Flags]
    public enum GravityFlags { NoGravity = 0, Center = 17 }

    public class View
    {
        public View(Context context) => Context = context;
        public Context Context { get; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        /// <summary>
        /// Always null in this stub, while Android gives the window's token once the view is
        /// attached to a window.
        /// </summary>
        public Android.OS.IBinder WindowToken => null;
        public void RequestLayout() { }
    }

    public class ViewGroup : View
    {
        public ViewGroup(Context context) : base(context) { }

        public class LayoutParams
        {
            public const int MatchParent = -1, WrapContent = -2;
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }
            public int LeftMargin, TopMargin, RightMargin, BottomMargin;
            public void SetMargins(int left, int top, int right, int bottom) =>
                (LeftMargin, TopMargin, RightMargin, BottomMargin) = (left, top, right, bottom);
        }
    }
}

namespace Android.Views.InputMethods
{
    public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }

    // No soft keyboard is drawn here: hiding it is a no-op.
    public class InputMethodManager
    {
        public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags) => false;
    }
}

namespace Android.Widget
{
    using Android.Content;
    using Android.Views;

    public enum AutoSizeTextType { None = 0, Uniform = 1 }

    public class TextView : View
    {
        public TextView(Context context) : base(context) { }
        public GravityFlags Gravity { get; set; }
        public AutoSizeTextType AutoSizeTextType { get; private set; }
        public void SetAutoSizeTextTypeWithDefaults(AutoSizeTextType autoSizeTextType) => AutoSizeTextType = autoSizeTextType;
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
        }
    }
}

namespace AndroidX.Core.Content
{
    using Android.Content;
    using Android.Content.PM;

    public static class ContextCompat
    {
        /// <summary>
        /// Every permission other than the camera counts as granted in this stub, while Android
        /// checks what was actually granted for each permission.
        /// </summary>
        public static int CheckSelfPermission(Context context, string permission) =>
            (int)(permission != Android.Manifest.Permission.Camera || DeviceHost.CameraPermission == true ? Permission.Granted : Permission.Denied);
    }
}

namespace AndroidX.Core.App
{
    using Android.App;
    using Android.Content.PM;

    public static class ActivityCompat
    {
        // The system's permission dialog (through DeviceHost); the answer goes back to the activity.
        public static async void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            var granted = !permissions.Contains(Android.Manifest.Permission.Camera) || await Microsoft.Maui.ApplicationModel.Permissions.AskCameraAsync();
            activity.OnRequestPermissionsResult(requestCode, permissions,
                permissions.Select(_ => granted ? Permission.Granted : Permission.Denied).ToArray());
        }

        /// <summary>
        /// Only sets the host's closed flag and logs, while Android finishes this activity and the
        /// activities below it in its task that share its affinity.
        /// </summary>
        public static void FinishAffinity(Activity activity)
        {
            DeviceHost.Closed = true;
            DeviceHost.Log("[closed] the app finished");
        }
    }
}
