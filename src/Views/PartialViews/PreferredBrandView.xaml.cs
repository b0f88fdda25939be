/*
 * A MAUI content view whose content is declared entirely in its XAML.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;

namespace SOLNERIO.Views.PartialViews;



public partial class PreferredBrandView : ContentView
{
    /// <summary>
    /// Loads the XAML-declared content; without this call the view stays empty.
    /// </summary>
    public PreferredBrandView() => InitializeComponent();
}
