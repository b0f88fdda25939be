/*
 * A page whose code-behind only loads its XAML markup when constructed.
 */
namespace SOLNERIO.Views;

public partial class RegistrationView : ContentPage
{
    public RegistrationView() => InitializeComponent();
}
