/*
 * A reusable view whose code-behind only loads its XAML markup.
 */
namespace SOLNERIO.Views.PartialViews;

public partial class FavouriteStoresChoice : ContentView
{
    public FavouriteStoresChoice() => InitializeComponent();
}
