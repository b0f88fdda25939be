/*
 * Both handlers push KeywordSearchView on the main page's navigation, passing true; a tapped
 * suggestion also passes its Type, the popup's own text does not.
 */
using SOLNERIO.Models;
using SOLNERIO.ViewModels;

namespace SOLNERIO.Views.PartialViews;

// What was heard, with the suggestions for it; either is searched on the search page.
public partial class VoiceToSearchPopUp : ContentView
{
    public VoiceToSearchPopUp() => InitializeComponent();

    async void OnSearch(object sender, EventArgs e)
    {
        // Blank text, or a context that is not a BaseViewModel, leaves the tap without effect.
        if (BindingContext is BaseViewModel vm && !string.IsNullOrWhiteSpace(vm.SearchPopText))
            await Application.Current.MainPage.Navigation.PushAsync(new KeywordSearchView(vm.SearchPopText, true));
    }

    async void OnSuggestion(object sender, EventArgs e)
    {
        if (((BindableObject)sender).BindingContext is SuggestionsModel s)
            await Application.Current.MainPage.Navigation.PushAsync(new KeywordSearchView(s.SuggestionText, true, s.Type));
    }
}
