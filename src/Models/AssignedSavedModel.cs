/*
 * Describes one assigned item row: its keyword, category, brand, item id, score, status image
 * source, text colour, sort value and the commands bound to its row. Only ActiveInactiveSource,
 * ParentId and IsSwipe raise change notifications through the toolkit's ObservableObject. The
 * other properties are plain, so they must be set before the row is bound.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Maui.Controls;

namespace SOLNERIO.Models
{
    public class AssignedSavedModel : ObservableObject
    {
        public string AssignedHeadingName { get; set; }

        public string Keyword_name { get; set; }

        public string Category_name { get; set; }
        public string Brand { get; set; }

        public int Item_id { get; set; }

        public string Score { get; set; }

        private string activeInactiveSource;
        public string ActiveInactiveSource
        {
            get { return activeInactiveSource; }
            set { activeInactiveSource = value; OnPropertyChanged(nameof(ActiveInactiveSource)); }
        }

        public string AssginedTextColor { get; set; }

        public bool IsChecked { get; set; }

        public int SortData { get; set; }

        private int parentId;
        public int ParentId
        {
            get { return parentId; }
            set { parentId = value;OnPropertyChanged(nameof(ParentId)); }
        }

        /// <summary>
        /// Both commands stay null until the owning code assigns them, so a bound control does
        /// nothing before then.
        /// </summary>
        public Command RemoveAssignedProduct { get; set; }

        public Command CommandActive { get; set; }

        private bool isSwipe;
        public bool IsSwipe
        {
            get => isSwipe;
            set
            {
                isSwipe = value;
                // Each set raises the notification, even when the value is unchanged.
                OnPropertyChanged(nameof(IsSwipe));
            }


        }
    }
}
