namespace SOLNERIO.Views;

// A saved list and its items; it becomes the list the cart icons open.
public partial class KidsWeeklyList : ContentPage
{
    public KidsWeeklyList(string name, int listId)
    {
        InitializeComponent();
        Preferences.Set("LastSavedListText", name);
        Preferences.Set("LastListId", listId);
        vm.HeadingText = name;
        vm.Listid = listId;
        _ = vm.ManageSaveList();
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        vm.SelectStore = Preferences.Get("StoreSelection", string.Empty);
    }
}
