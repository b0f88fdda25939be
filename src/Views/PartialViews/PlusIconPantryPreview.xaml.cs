/*
 * A reusable MAUI content view that gets its content from its paired XAML markup.
 */
using CommunityToolkit.Maui.Views;
using Mopups.Pages;
using Mopups.Interfaces;
using Mopups.Hosting;
namespace SOLNERIO.Views.PartialViews
{
    public partial class PlusIconPantryPreview : ContentView
    {
        public PlusIconPantryPreview()
        {
            // Loads the controls declared in XAML; without this call the view stays empty.
            InitializeComponent();
        }


    }
}
