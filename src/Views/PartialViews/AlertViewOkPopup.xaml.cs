/*
 * MAUI content view; constructing it builds its XAML-declared controls.
 */
using Microsoft.Maui.Controls;

namespace SOLNERIO.Views.PartialViews;

public partial class AlertViewOkPopup : ContentView
{
	public AlertViewOkPopup()
	{
		InitializeComponent();
	}
}
