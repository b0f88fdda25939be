/*
 * A reusable view whose code-behind only loads its XAML markup.
 */
namespace SOLNERIO.Views.PartialViews;

public partial class GoToListOkView : ContentView
{
    public GoToListOkView() => InitializeComponent();
}
