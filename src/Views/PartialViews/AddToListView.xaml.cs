/*
 * A MAUI content view whose constructor only loads its XAML-defined layout.
 */
using Microsoft.Maui.Controls;

namespace SOLNERIO.Views.PartialViews;

public partial class AddToListView : ContentView
{
    public AddToListView()
	{
        InitializeComponent();
    }
}
