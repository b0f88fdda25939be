/*
 * Code-behind for a reusable MAUI content view whose layout is declared in XAML.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using SOLNERIO.ViewModels;



namespace SOLNERIO.Views.PartialViews;

public partial class ScanPantryListPreview : ContentView
{
    public ScanPantryListPreview()
    {
        // Loads the paired XAML markup; without this call the view shows nothing.
        InitializeComponent();
    }
}
