/*
 * Partial MAUI ContentView whose constructor builds its declared controls through
 * InitializeComponent.
 */
namespace SOLNERIO.Views.PartialViews;

public partial class PantryCartPreview : global::Microsoft.Maui.Controls.ContentView
{
    public PantryCartPreview()
    {
        InitializeComponent();
    }
}
