using BarcodeScanner.Mobile;
using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Media;
using Microsoft.Extensions.Logging;
using Mopups.Hosting;
using SkiaSharp.Views.Maui.Controls.Hosting;
using SOLNERIO.Interfaces;
using SOLNERIO.Views;
using banditoth.MAUI.DeviceId;
#if ANDROID
using Microsoft.Maui.Platform;
#endif

namespace SOLNERIO
{
    /// <summary>
    /// Contains the entry point for the MAUI application.
    /// </summary>
    public static class MauiProgram
    {
        public static MauiApp CreateMauiApp()
        {
            var builder = MauiApp.CreateBuilder();

            builder
                .UseMauiApp<App>();

            builder.ConfigureMopups()
                .UseSkiaSharp()
                .ConfigureDeviceIdProvider()
                .UseMauiCommunityToolkitCore()
                .ConfigureFonts(fonts =>
                {
                    fonts.AddFont("OpenSans-Regular.ttf", "OpenSansRegular");
                    fonts.AddFont("OpenSans-Semibold.ttf", "OpenSansSemibold");
                    fonts.AddFont("NunitoSans-Light.ttf", "NormalFont");
                    fonts.AddFont("NunitoSans-Regular.ttf", "RegularFont");
                    fonts.AddFont("NunitoSans-Bold.ttf", "HeadingFont");
                    fonts.AddFont("NunitoSans-Black.ttf", "BiggerHeadingFont");
                    fonts.AddFont("NunitoSans-SemiBoldItalic.ttf", "ItalicFont");
                })
                .UseMauiCommunityToolkit()
                .ConfigureMauiHandlers(handlers => { handlers.AddBarcodeScannerHandler(); });

            // register a singleton and the implementation together
            builder.Services.AddSingleton<SQLiteDroid>();
            builder.Services.AddSingleton<Mopups.Interfaces.IPopupNavigation>(Mopups.Services.MopupService.Instance);

            builder.Services.AddTransient<SuccessfullScanResultView>();

            Microsoft.Maui.Handlers.EditorHandler.Mapper.AppendToMapping("MyCustomization", (handler, view) =>
            {
#if ANDROID
                handler.PlatformView.BackgroundTintList =
                    Android.Content.Res.ColorStateList.ValueOf(Colors.Transparent.ToPlatform());
#endif
            });

            Microsoft.Maui.Handlers.PickerHandler.Mapper.AppendToMapping("MyCustomization", (handler, view) =>
            {
#if ANDROID
                handler.PlatformView.BackgroundTintList =
                    Android.Content.Res.ColorStateList.ValueOf(Colors.Transparent.ToPlatform());
                handler.PlatformView.SetMaxHeight(300);
#endif
            });

            Microsoft.Maui.Handlers.EntryHandler.Mapper.AppendToMapping("MyCustomization", (handler, view) =>
            {
#if ANDROID
                handler.PlatformView.SetBackgroundColor(Colors.Transparent.ToPlatform());
                handler.PlatformView.BackgroundTintList =
                    Android.Content.Res.ColorStateList.ValueOf(Colors.Transparent.ToPlatform());
                handler.PlatformView.TextChanged += PlatformViewOnTextChanged;
#endif
            });

            builder.Services.AddTransient<KeywordSearchView>();
            builder.Services.AddSingleton<ISpeechToText, SpeechToTextImplementation>();
            Utilities.Utility.CheckSubscriptionFromAdmin = () => _ = new ViewModels.BaseViewModel().CheckSubscriptionFromAdmin();
            return builder.Build();
        }

#if ANDROID
        private static void PlatformViewOnTextChanged(object? sender, Android.Text.TextChangedEventArgs e)
        {
            if (sender is not AndroidX.AppCompat.Widget.AppCompatEditText entry)
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(entry.Text))
            {
                return;
            }

            if (Android.OS.Looper.MyLooper() is { } looper)
            {
                new Android.OS.Handler(looper).Post(() => { entry.SetSelection(entry.Text.Length); });
            }
            else
            {
                entry.SetSelection(entry.Text.Length);
            }
        }
#endif
    }
}
