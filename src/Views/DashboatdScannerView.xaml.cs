using Mopups.Services;
using SOLNERIO.Helper;
using SOLNERIO.Views.PartialViews;

namespace SOLNERIO.Views;

// The home page: opens the barcode scanner and the app's other screens; welcomes a first-time user.
public partial class DashboatdScannerView : ContentPage
{
    readonly int itemId;
    ScannerViewPopup scanner;
    bool scanOnAppearing;

    public DashboatdScannerView()
    {
        InitializeComponent();
    }

    // Opened to replace the list item itemId: the scanner opens at once, and what it scans replaces that item.
    public DashboatdScannerView(int itemId) : this()
    {
        this.itemId = itemId;
        scanOnAppearing = true;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        Welcome.IsVisible = !Preferences.Get("WFlag", false);
        if (scanOnAppearing)
        {
            scanOnAppearing = false;
            OnScan(this, EventArgs.Empty);
        }
    }

    // A page pushed over this one (the scan result) takes the scanner's place.
    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        if (scanner != null && MopupService.Instance.PopupStack.Contains(scanner)) _ = MopupService.Instance.RemovePageAsync(scanner);
        scanner = null;
    }

    async void OnScan(object sender, EventArgs e)
    {
        if (!await BarcodeScanner.Mobile.Methods.AskForRequiredPermission()) return;
        await MopupService.Instance.PushAsync(scanner = new ScannerViewPopup(itemId));
    }

    async void OnSearch(object sender, EventArgs e) => await Navigation.PushAsync(new KeywordSearchView());
    async void OnCategories(object sender, EventArgs e) => await Navigation.PushAsync(new CategoriesView());
    async void OnPrefered(object sender, EventArgs e) => await Navigation.PushAsync(new PreferedView());
    async void OnLists(object sender, EventArgs e) => await Navigation.PushAsync(new SaveListView());
    async void OnProfile(object sender, EventArgs e) =>
        await Navigation.PushAsync(Preferences.Get("PageFlow", 0) == (int)Utilities.Utility.PageFlow.Done ? new ProfileView() : new SignUpView());
    async void OnHelp(object sender, EventArgs e) => await Browser.OpenAsync(Constants.DashboardScreenHelp);
}
