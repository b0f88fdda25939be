namespace SOLNERIO.Views;

// The customer's saved lists: open, delete or create one.
public partial class SaveListView : ContentPage
{
    public SaveListView() => InitializeComponent();

    protected override void OnAppearing()
    {
        base.OnAppearing();
        vm.GetData();
        vm.AddPlusPreviewPopUp();
    }
}
