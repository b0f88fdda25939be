/*
 * Code-behind for a MAUI content view; its constructor only builds the layout declared in its
 * XAML.
 */
using SOLNERIO.ViewModels;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using CommunityToolkit.Maui.Views;

namespace SOLNERIO.Views.PartialViews;

public partial class AddToneworexistinglist : ContentView
{
    public AddToneworexistinglist()
	{
		InitializeComponent();
	}

}
