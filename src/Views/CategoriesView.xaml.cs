/*
 * MAUI page code-behind that builds its XAML, sends construction failures to Utility.GlobalError,
 * sets a new load view on each appearance and opens the scanner page on tap.
 */
using SOLNERIO.Utilities;
using SOLNERIO.ViewModels;
using SOLNERIO.Views.PartialViews;

namespace SOLNERIO.Views
{
    public partial class CategoriesView : ContentPage
    {
        public CategoriesView()
        {
            try
            {
                InitializeComponent();
            }
            catch (System.Exception ex)
            {
                Utility.GlobalError(ex);
            }
        }
        protected override void OnAppearing()
        {
            // A new instance is made on every appearance, so returning to the page replaces the
            // previous one.
            vm.CategoriesLoadView = new CategoriesLoadView();
            base.OnAppearing();
        }

        private async void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
        {
            // Pushes onto the application main page's navigation stack rather than this page's
            // own.
            await ((Microsoft.Maui.Controls.NavigableElement?)Microsoft.Maui.Controls.Application.Current.MainPage).Navigation.PushAsync(new DashboatdScannerView());
        }
    }
}
