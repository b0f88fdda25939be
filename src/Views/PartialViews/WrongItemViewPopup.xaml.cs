/*
 * Code-behind for a MAUI view whose layout comes from compiled XAML.
 */
using Microsoft.Maui.Controls.Xaml;

namespace SOLNERIO.Views.PartialViews;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class WrongItemViewPopup : ContentView
{
    
    public WrongItemViewPopup()
	{
		// Builds the controls declared in the XAML.
		InitializeComponent();
	}

}
