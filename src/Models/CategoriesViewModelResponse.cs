/*
 * Pairs a category name with an observable list of option rows for binding. CategoryOptiondata
 * uses MAUI's BindableObject change notification so a renamed option refreshes its bound view.
 */
using Microsoft.Maui.Controls;
using System.Collections.ObjectModel;

namespace SOLNERIO.Models
{
    public  class CategoriesViewModelResponse
    {
        public CategoriesViewModelResponse()
        {
            // Starting with an empty collection lets callers add options without a null check.
            CategoryOption = new ObservableCollection<CategoryOptiondata>();
        }

        public string CategoryName { get; set; }

        public ObservableCollection<CategoryOptiondata> CategoryOption { get; set; }

    }
    public class CategoryOptiondata : BindableObject
    {
        private string categoryOptionName;
        public string CategoryOptionName
        {
            get
            { return categoryOptionName; }
            set
            {
                categoryOptionName = value;
                OnPropertyChanged(nameof(CategoryOptionName));
            }
        }

       
    }
}
