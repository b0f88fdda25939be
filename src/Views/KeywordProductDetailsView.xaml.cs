/*
 * Sets up a product details page for a keyword search and keeps the swipe actions on its rows in
 * check. Each constructor sets shared Utility flags, passes the product and category to the view
 * model, then loads the existing list in the background. The second constructor also resets the
 * store choice to all stores and saves it, and OnAppearing reads that saved choice back. The two
 * swipe handlers share vm.swipeViews to close the row that was swiped before.
 */
using SOLNERIO.Resources;
using SOLNERIO.Utilities;

namespace SOLNERIO.Views;

public partial class KeywordProductDetailsView : ContentPage
{
    public KeywordProductDetailsView(string productname, int id, string Category, string CategoryId)
    {
        try
        {
            InitializeComponent();
            // These flags are static, so they hold the values from whichever page was built last.
            Utility.IsBrandSelectorOnCategories = false;
            Utility.CategoriesViewShorting = false;
            vm.ManageFields(productname, id, Category, CategoryId);

            // The fetch runs on a thread-pool thread and is not awaited, so the constructor
            // returns before the list is loaded.
            Task.Run(async () => { await vm.FetchExistingList().ConfigureAwait(false); });
        }
        catch (Exception ex)
        {
            Utility.GlobalError(ex);
        }
    }
    public KeywordProductDetailsView(string productname, int id, string Category, string CategoryId, bool Vscore, bool IsStoreActivate)
    {
        try
        {

            InitializeComponent();
            vm.FavNormalCircle = AppResource.NormalCircle;
            vm.SelectNormalCircle = AppResource.NormalCircle;
            vm.AllNormalCircle = AppResource.GreenCheckIcon;
            vm.SelectedStores = "UseAllStore";
            vm.SelectedStoresId = string.Empty;
            vm.SelectedStoress = AppResource.SelectOneStore;
            vm.SelectStore = "All Stores";

            // Saving the choice lets OnAppearing restore "All Stores" rather than the empty
            // default.
            Preferences.Set("StoreSelection", vm.SelectStore);
            vm.ManageStoreSelection().ConfigureAwait(false);
            Utility.IsBrandSelectorOnCategories = IsStoreActivate;
            Utility.CategoriesViewShorting = Vscore;
            vm.ManageFields(productname, id, Category, CategoryId);
            Task.Run(async () => { await vm.FetchExistingList().ConfigureAwait(false); });
        }
        catch (Exception ex)
        {
            Utility.GlobalError(ex);
        }
    }
    protected override void OnAppearing()
    {
        base.OnAppearing();
        try
        {
            // This runs each time the page is shown and gives an empty string if nothing has been
            // saved yet.
            vm.SelectStore = Preferences.Get("StoreSelection", string.Empty);
        }
        catch (Exception ex)
        {
            Utility.GlobalError(ex);
        }
    }
    private void SwipeView_SwipeStarted(object sender, SwipeStartedEventArgs e)
    {
        try
        {
            // The row recorded by SwipeView_SwipeEnded is closed and dropped when a new swipe
            // begins.
            if (vm.swipeViews.Count == 1)
            {
                vm.swipeViews[0].Close();
                vm.swipeViews.Remove(vm.swipeViews[0]);
            }
        }
        catch (Exception ex)
        {
            Utility.GlobalError(ex);
        }
    }

    private void SwipeView_SwipeEnded(object sender, SwipeEndedEventArgs e)
    {
        try
        {
            var view = (SwipeView)sender;
            // The saved row is the one the next SwipeStarted closes.
            vm.swipeViews.Add(view);
        }
        catch (Exception ex)
        {
            Utility.GlobalError(ex);
        }
    }
}
