/*
 * Loads the keyword search page's XAML controls, then binds them to a new view model.
 */
using Microsoft.Maui.Controls;
using SOLNERIO.ViewModels;

namespace SOLNERIO.Views
{
    public partial class KeywordSearchView : ContentPage
    {
        public KeywordSearchView()
        {
            InitializeComponent();
            // Each page instance creates its own view model.
            BindingContext = new KeywordSearchViewModel();
        }
    }
}
