
/*
 * Code-behind for a popup list view that clears each row selection as soon as it happens.
 */
namespace SOLNERIO.Views.PartialViews;

public partial class ShowExistingListPopup : ContentView
{
	private void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
	{
		// Clearing the selection re-raises this event with a null item, which stops here.
		if (e.SelectedItem is null)
			return;
		((ListView)sender).SelectedItem = null;
	}

	public ShowExistingListPopup()
	{
		InitializeComponent();
	}
}
