// Stand-in for BarcodeScanner.Mobile: a camera view that detects what the host or a test shows it (Detect), the permission request and the handler registration.
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Hosting;

namespace BarcodeScanner.Mobile
{
    public enum CameraFacing { Back, Front }

    public class BarcodeResult
    {
        public string DisplayValue { get; set; }
        public string RawValue { get; set; }
    }

    public class OnDetectedEventArg : EventArgs
    {
        public List<BarcodeResult> BarcodeResults { get; set; } = new();
    }

    public class CameraView : View
    {
        public static readonly BindableProperty IsScanningProperty = BindableProperty.Create(nameof(IsScanning), typeof(bool), typeof(CameraView), true);

        public bool IsScanning { get => (bool)GetValue(IsScanningProperty); set => SetValue(IsScanningProperty, value); }
        public CameraFacing CameraFacing { get; set; }
        public bool VibrationOnDetected { get; set; }
        public int ScanInterval { get; set; } = 500;

        public event EventHandler<OnDetectedEventArg> OnDetected;

        // Stand-in: the camera sees this barcode. Detected only while scanning and with the camera permission granted.
        public bool Detect(string barcode)
        {
            if (!IsScanning || DeviceHost.CameraPermission != true) return false;
            OnDetected?.Invoke(this, new OnDetectedEventArg { BarcodeResults = { new BarcodeResult { DisplayValue = barcode, RawValue = barcode } } });
            return true;
        }
    }

    public class CameraViewHandler { }

    public static class Methods
    {
        public static Task<bool> AskForRequiredPermission() => Microsoft.Maui.ApplicationModel.Permissions.AskCameraAsync();
    }

    public static class BarcodeScannerHostingExtensions
    {
        public static IMauiHandlersCollection AddBarcodeScannerHandler(this IMauiHandlersCollection handlers) =>
            handlers.AddHandler(typeof(CameraView), typeof(CameraViewHandler));
    }
}

// The app names this namespace in `using`s but takes nothing from it.
namespace BarcodeScanner.Mobile.Maui { internal static class NamespaceMarker { } }
