/*
 * Code-behind for a XAML content view; the constructor builds the controls declared in its markup.
 */
namespace SOLNERIO.Views.PartialViews;

public partial class PreferredParentView : ContentView
{
	public PreferredParentView()
	{
		InitializeComponent();
	}
}
