/*
 * Pushes a new scanner page onto the navigation stack of the application's main page.
 */
namespace SOLNERIO.Views {
    [global::Microsoft.Maui.Controls.Xaml.XamlFilePath("Views\\SuccessfullScanResultView.xaml")]
    public partial class SuccessfullScanResultView : global::Microsoft.Maui.Controls.ContentPage {
        private async void OpenScanner() {
            // Each call creates a separate scanner page instance.
            await global::Microsoft.Maui.Controls.Application.Current?.MainPage.Navigation.PushAsync(new DashboatdScannerView());
        }
    }
}
