/*
 * Holds one category group of assigned items for binding: a category name, its parent id, a
 * position index, a header flag and the list of AssignedSavedModel entries shown under it. Every
 * property except Category_name raises a change notification through OnPropertyChanged from
 * BaseViewModel.
 */
using System;
using System.Collections.ObjectModel;
using SOLNERIO.ViewModels;

namespace SOLNERIO.Models
{
    public class AssignedCategoryModel : BaseViewModel
    {
        /// <summary>
        /// A plain auto-property, so a new name set after binding does not reach the UI.
        /// </summary>
        public string Category_name { get; set; }

        private int parentId;
        public int ParentId
        {
            get { return parentId; }
            set
            {
                parentId = value;
                OnPropertyChanged(nameof(ParentId));
            }
        }

        private ObservableCollection<AssignedSavedModel> assignedList;
        public ObservableCollection<AssignedSavedModel> AssignedList
        {
            get
            {
                return assignedList;
            }
            set
            {
                assignedList = value;
                // Notifies only when the whole collection is swapped; adding or removing items is
                // reported by the ObservableCollection itself.
                OnPropertyChanged(nameof(AssignedList));
            }
        }

        private int index;
        public int Index
        {
            get { return index; }
            set { index = value; OnPropertyChanged(nameof(Index)); }
        }

        private bool isHeaders;
        public bool IsHeaders
        {
            get { return isHeaders; }
            set
            {
                isHeaders = value;
                OnPropertyChanged(nameof(IsHeaders));
            }
        }
    }
}
