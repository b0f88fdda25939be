/*
 * Content view whose constructor loads its layout from the paired XAML markup.
 */
using SOLNERIO.ViewModels;
namespace SOLNERIO.Views.PartialViews;

public partial class SearchKeywordSuggestions : ContentView
{
    public SearchKeywordSuggestions()
    {
        InitializeComponent();
	}
}
