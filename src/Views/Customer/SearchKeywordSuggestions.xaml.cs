using SOLNERIO.ViewModels;
using SOLNERIO.ViewModels.Customer;
namespace SOLNERIO.Views.PartialViews;

public partial class SearchKeywordSuggestions : ContentView
{
    public SearchKeywordSuggestions()
    {
        InitializeComponent();
	}
}
