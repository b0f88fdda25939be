/*
 * MAUI content view whose constructor only loads its XAML layout.
 */
using SOLNERIO.ViewModels;

namespace SOLNERIO.Views.PartialViews;

public partial class AlertPopUp : ContentView
{
	public AlertPopUp()
	{
		InitializeComponent();
	}
}
