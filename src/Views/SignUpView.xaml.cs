/*
 * A page whose code-behind only loads its XAML markup when constructed.
 */
namespace SOLNERIO.Views;

public partial class SignUpView : ContentPage
{
    public SignUpView() => InitializeComponent();
}
