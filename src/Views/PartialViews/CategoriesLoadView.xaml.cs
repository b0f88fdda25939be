/*
 * Supplies the code side of a MAUI view whose content comes from XAML.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace SOLNERIO.Views.PartialViews;

public partial class CategoriesLoadView : ContentView
{
	public CategoriesLoadView()
	{
		// Builds the controls declared in the paired XAML markup.
		InitializeComponent();
	}
}
