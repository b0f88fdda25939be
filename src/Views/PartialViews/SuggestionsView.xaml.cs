using Mopups.Pages;
using SOLNERIO.Models;
using SOLNERIO.ViewModels.PartialView;

namespace SOLNERIO.Views.PartialViews;

// Popup to find a brand by name; the one tapped is handed back to the caller.
public partial class SuggestionsView : PopupPage
{
    readonly SuggestionsViewVM vm;

    public SuggestionsView(Action<SuggestionsModel> callBack, SuggestionsModel suggestionsModel)
    {
        InitializeComponent();
        BindingContext = vm = new SuggestionsViewVM(callBack, suggestionsModel);
    }

    void OnSuggestion(object sender, EventArgs e) => vm.SuggestionsTapCommand.Execute(((BindableObject)sender).BindingContext);
}
