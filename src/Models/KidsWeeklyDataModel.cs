/*
 * A saved-list item that adds a keyword, positions, subscription flags and two commands to
 * AssignedSavedModel.
 */
using Microsoft.Maui.Controls;

namespace SOLNERIO.Models
{
    // An item of a saved list (KidsWeeklyList page).
    public class KidsWeeklyDataModel : AssignedSavedModel
    {
        public string Keyword { get; set; }
        public int OriginalIndex { get; set; }
        public bool IsSubscribed { get; set; }
        public bool IsVScoreVisible { get; set; }

        /// <summary>
        /// Index and IsCategoryVisible are set through the SetProperty inherited from
        /// AssignedSavedModel; the other members here are plain auto-properties.
        /// </summary>
        private int index;
        public int Index { get => index; set => SetProperty(ref index, value); }

        private bool isCategoryVisible;
        public bool IsCategoryVisible { get => isCategoryVisible; set => SetProperty(ref isCategoryVisible, value); }

        public Command CommandBuySubscription { get; set; }
        public Command CommandReplace { get; set; }
    }
}
