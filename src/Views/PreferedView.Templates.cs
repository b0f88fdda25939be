using SOLNERIO.Models;

namespace SOLNERIO.Views
{
    // The Buy and Don't-buy rows (open the company, or take it off the list) and the search suggestions.
    public partial class PreferedView
    {
        /// <summary>
        /// Buy rows bind ProductName and Don't-buy rows bind DProductName, each with its own open
        /// and remove commands.
        /// </summary>
        object CreateBuyItemTemplate() => ItemRow.Row(
            ItemRow.Button(nameof(Prefered.ProductName), null, vm.CommandBuyList),
            ItemRow.Button(null, "Remove", vm.CommandRemovePreferred));

        object CreateDontBuyItemTemplate() => ItemRow.Row(
            ItemRow.Button(nameof(Prefered.DProductName), null, vm.CommandDontBuyList),
            ItemRow.Button(null, "Remove", vm.CommandRemoveDontPreferred));

        /// <summary>
        /// Unlike the two row templates, a suggestion is wrapped in a ViewCell.
        /// </summary>
        object CreateSuggestionTemplate() => new ViewCell { View = ItemRow.Button(nameof(SuggestionsModel.SuggestionText), null, vm.SuggestionsTapCommand) };
    }
}

namespace SOLNERIO.ViewModels
{
    public partial class PreferedVM
    {
        // The search box was typed in: an emptied box hides the suggestions (longer text fetches them as PreferSearchText is set).
        public void OnTextChanged()
        {
            // This only hides the suggestions; non-empty text leaves their visibility unchanged
            // here.
            if (string.IsNullOrEmpty(PreferSearchText)) IsSuggestionVisible = false;
        }
    }
}
