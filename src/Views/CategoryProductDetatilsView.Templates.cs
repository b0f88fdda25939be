using SOLNERIO.ViewModels;

namespace SOLNERIO.Views;

// A brand, parent company or keyword of the category: tapping it opens it; its score shows to subscribers.
public partial class CategoryProductDetatilsView
{
    CategoryProductDetailsVM vm;

    /// <summary>
    /// Reads vm directly, so rows render only after InitializeComponent has assigned it.
    /// </summary>
    object LoadSuggestionItemTemplate() => ItemRow.Row(
        ItemRow.Button("CategoryName", null, vm.CommandSuggestionsTap),
        ItemRow.Text("Score", "IsVScoreVisible"),
        ItemRow.Button(null, "Add to list", vm.CommandAddtoList));

    /// <summary>
    /// Keyword rows share the suggestion row layout.
    /// </summary>
    object LoadKeywordItemTemplate() => LoadSuggestionItemTemplate();
}
