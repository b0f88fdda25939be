using SOLNERIO.ViewModels;

namespace SOLNERIO.Views;

// A product of the keyword: tapping it opens it; its score shows to subscribers.
public partial class KeywordProductDetailsView
{
    KeywordProductDetailsVM vm;

    /// <summary>
    /// The row holds, in order, the tappable keyword name, its score and the add-to-list button.
    /// </summary>
    object LoadDataTemplate() => ItemRow.Row(
        ItemRow.Button("KeywordName", null, vm.CommandSuggestionsTap),
        ItemRow.Text("Score", "IsVScoreVisible"),
        ItemRow.Button(null, "Add to list", vm.CommandAddtoList));
}
