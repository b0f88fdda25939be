/*
 * Shows a scan result: one constructor puts the scanned id and code on vm and starts location,
 * list and record loading without awaiting them. The other constructor only keeps a popup
 * navigator. Each time the page appears, a saved subscription flag sets which of score, rating and
 * subscribe prompt is visible, and the saved store choice is copied to vm.
 */
using Mopups.Interfaces;
using System.Threading.Tasks;
using SOLNERIO.Utilities;
using SOLNERIO.ViewModels;
using static Microsoft.Maui.ApplicationModel.Permissions;

namespace SOLNERIO.Views;

public partial class SuccessfullScanResultView : ContentPage
{

    private IPopupNavigation popupNavigation;

	public SuccessfullScanResultView(int item_id, string upc)
	{
		try
		{
			InitializeComponent();
                        
			MainThread.BeginInvokeOnMainThread(() =>
			{
				_ = vm.GetGeoLocation();
			});
			
			// The id and code are set before the tasks start, because managerecord reads
			// vm.SkuCode.
			vm.ItemId = item_id;
            vm.SkuCode = upc;

            // These tasks are not awaited, so the constructor returns first and their exceptions
            // bypass this catch.
            Task.Run(async () =>
            {
                await vm.FetchExistingList().ConfigureAwait(false);
            });

            Task.Run(async () =>
			{
                // The code gets literal quotes added: 0123 is passed as "0123", with the quote
                // characters included.
                await vm.managerecord("\"" + vm.SkuCode + "\"").ConfigureAwait(true);
            });
        }
        catch (Exception ex)
		{
            Utility.GlobalError(ex, "SuccessfullScanResultView", "InitializeComponent");
		}


     }
    public SuccessfullScanResultView(IPopupNavigation popupNavigation)
    {
        try
        {
            InitializeComponent();
            this.popupNavigation = popupNavigation;
          

        }
        catch (Exception ex)
        {
            Utility.GlobalError(ex, "SuccessfullScanResultView", "InitializeComponent");
        }
    }
    protected override void OnAppearing()
    {
        base.OnAppearing();
        try
        {
            // A missing preference counts as false. IsSubscriped is the inverse of the saved flag.
            if (Preferences.Get("IsSubscribed", false))
            {
                vm.IsVScoreVisible = true;
                vm.IsRatingVisible = true;
                vm.IsSubscriped = false;
            }
            else
            {
                vm.IsVScoreVisible = false;
                vm.IsRatingVisible = false;
                vm.IsSubscriped = true;
            }

            vm.SelectStore = Preferences.Get("StoreSelection", string.Empty);
        }
        catch (Exception exception)
        {
            Utility.GlobalError(exception);
        }
    }

}
