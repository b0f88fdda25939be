/*
 * A product suggestion row with name, ids, parent, category and score display fields and two
 * commands; it raises no change notification. The ViewModels namespace below adds an empty
 * subclass that reuses all these members and an empty class.
 */
using Microsoft.Maui.Controls;

namespace SOLNERIO.Models
{
    public class ProductSuggestionsModel
    {
        public string Productname { get; set; }
        public int PrimaryId { get; set; }
        public int ParentId { get; set; }
        public string Parent { get; set; }
        public string Category { get; set; }
        /// <summary>
        /// Categoryid is a string while the other ids are ints.
        /// </summary>
        public string Categoryid { get; set; }
        public string Score { get; set; }
        public string ScoreColour { get; set; }
        public string IsPreferred { get; set; }
        public string PreferedOrNotSource { get; set; }
        public bool IsPreferedOrNotVisible { get; set; }
        public bool IsSeperatorVisible { get; set; }

        public Command CommandSuggestionsTap { get; set; }
        public Command CommandAddtoList { get; set; }
    }
}

namespace SOLNERIO.ViewModels
{
    // The item type BrandProductDetailsView.xaml names for its ItemsSourcesBinder rows.
    public class ProductsList : Models.ProductSuggestionsModel { }

    // The item type of CategoriesViewModel.CategoriesViewItems.
    public class DetailsList { }
}
