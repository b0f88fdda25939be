using SOLNERIO.Models;
using SOLNERIO.ViewModels;

namespace SOLNERIO.Views.PartialViews;

// The favourite stores to pick one from, for the page's store selection.
public partial class SelectOneOptionView : ContentView
{
    public SelectOneOptionView() => InitializeComponent();

    void OnStore(object sender, EventArgs e)
    {
        if (BindingContext is not BaseViewModel vm || ((BindableObject)sender).BindingContext is not FavouriteStoreListModel store) return;
        vm.SelectedStores = "SelectOneStore";
        vm.SelectedStoresId = store.Id.ToString();
        vm.SelectedStoress = store.StoreName;
        vm.IsPopupVisible = false;
    }
}
