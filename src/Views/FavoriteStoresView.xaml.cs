/*
 * A page whose code-behind only loads its XAML markup when constructed.
 */
namespace SOLNERIO.Views;

public partial class FavoriteStoresView : ContentPage
{
    public FavoriteStoresView() => InitializeComponent();
}
