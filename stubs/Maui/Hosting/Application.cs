// Stand-in for MAUI's start on Android: UseMauiApp, MauiApplication and MauiAppCompatActivity.
using Android.OS;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Hosting;

namespace Microsoft.Maui.Controls.Hosting
{
    public static class AppHostBuilderExtensions
    {
        // The App is made from the services when first asked for (the host does so after Build()), as MAUI resolves it.
        public static MauiAppBuilder UseMauiApp<TApp>(this MauiAppBuilder builder) where TApp : Application
        {
            builder.Services.AddSingleton<TApp>();
            builder.Services.AddSingleton<Application>(s => s.GetRequiredService<TApp>());
            return builder;
        }
    }
}

namespace Microsoft.Maui
{
    using Microsoft.Maui.Controls;

    public abstract class MauiApplication : global::Android.Content.Context
    {
        protected MauiApplication() => Current = this;
        /// <summary>
        /// The JNI handle and ownership are dropped here; MAUI passes them to its Java base.
        /// </summary>
        protected MauiApplication(IntPtr handle, global::Android.Runtime.JniHandleOwnership ownership) : this() { }

        public static MauiApplication Current { get; private set; }
        public IServiceProvider Services { get; private set; }
        public Application Application => Services?.GetRequiredService<Application>();

        protected abstract MauiApp CreateMauiApp();

        public virtual void OnCreate() => Services = CreateMauiApp().Services;
    }

    public class MauiAppCompatActivity : global::Android.App.Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            ApplicationModel.Platform.CurrentActivity = this;
        }
    }
}
