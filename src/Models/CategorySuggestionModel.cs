/*
 * Binds one category suggestion row: identity and hierarchy (name, id, parent id and parent name),
 * a product count, score and preferred values kept as strings, plus display state such as score
 * colour, preferred-icon source and visibility flags. Each property setter stores the value and
 * then raises OnPropertyChanged from the toolkit's ObservableObject. No setter compares the old
 * and new values, so every assignment notifies, even a repeated one. The three commands are plain
 * properties that the code building the rows fills in.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Maui.Controls;

namespace SOLNERIO.Models
{
    public class CategorySuggestionModel : ObservableObject
    {
        private string categoryName;
        public string CategoryName
        {
            get
            {
                return categoryName;
            }

            set
            {
                categoryName = value;
                OnPropertyChanged(nameof(CategoryName));
            }
        }

        private int categoryId;
        /// <summary>
        /// The notification uses the property name, so bindings must use "Categoryid" with a
        /// lower-case "id", not the field's spelling.
        /// </summary>
        public int Categoryid
        {
            get
            {
                return categoryId;
            }
            set
            {
                categoryId = value;
                OnPropertyChanged(nameof(Categoryid));
            }
        }

        private int upc_count;
        /// <summary>
        /// The count is an int, unlike Score and Preferred, which are kept as text.
        /// </summary>
        public int Upc_Count
        {
            get { return upc_count; }
            set { upc_count = value; OnPropertyChanged(nameof(Upc_Count)); }
        }

        private int parent_id;
        public int ParentId
        {
            get
            {
                return parent_id;
            }
            set
            {
                parent_id = value;
                OnPropertyChanged(nameof(ParentId));
            }
        }

        private string score;
        /// <summary>
        /// Stored as text, so any numeric comparison or colour choice must parse it elsewhere.
        /// </summary>
        public string Score
        {
            get 
            {
                return score;
            }
            set
            {
                score = value;
                OnPropertyChanged(nameof(Score));
            }
        }

        private string preferred;
       
        public string Preferred
        {
            get
            { return preferred; }
            set
            {
                preferred = value;
                OnPropertyChanged(nameof(Preferred));
            }
        }

        private string parent;

        public string Parent
        {
            get
            {
                return parent;
            }
            set
            {
                parent = value;
                OnPropertyChanged(nameof(Parent));
            }
        }

        private string category;

        public string Category
        {
            get
            { return category; }
            set
            {
                category = value;
                OnPropertyChanged(nameof(Category));
            }
        }

       

        private string scoreColour;

        /// <summary>
        /// A colour value as text, meant for binding to the score display alongside
        /// IsVScoreVisible.
        /// </summary>
        public string ScoreColour
        {
            get
            {
                return scoreColour;
            }
            set
            {
                scoreColour = value;
                OnPropertyChanged(nameof(ScoreColour));
            }
        }

        private string preferedOrNotSource;
        /// <summary>
        /// Pairs with IsPreferedOrNotVisible: the source picks the preferred icon and the flag
        /// decides whether it is shown.
        /// </summary>
        public string PreferedOrNotSource
        {
            get
            {
                return preferedOrNotSource;
            }
            set
            {
                preferedOrNotSource = value;
                OnPropertyChanged(nameof(PreferedOrNotSource));  

            }
        }

        private bool isPreferedOrNotVisible;
        public bool IsPreferedOrNotVisible
        {
            get
            {
                return isPreferedOrNotVisible;
            }
            set
            {
                isPreferedOrNotVisible = value;
                OnPropertyChanged(nameof(IsPreferedOrNotVisible));
            }
        }

        private bool isVScoreVisible;
        public bool IsVScoreVisible
        {
            get
            {
                return isVScoreVisible;
            }
            set
            {
                isVScoreVisible = value;
                OnPropertyChanged(nameof(IsVScoreVisible));
            }
        }

        private bool isSubscribed;
        /// <summary>
        /// Kept apart from IsVScoreVisible, so a view may combine the two flags to decide what the
        /// score area shows.
        /// </summary>
        public bool IsSubscribed
        {
            get
            {
                return isSubscribed;
            }
            set 
            {
                isSubscribed = value;
                OnPropertyChanged(nameof(IsSubscribed));
            }
        }

        private bool isSeperatorVisible;
        public bool IsSeperatorVisible
        {
            get { return isSeperatorVisible; }
            set
            {
                isSeperatorVisible = value;
                OnPropertyChanged(nameof(IsSeperatorVisible));
            }
        }

        /// <summary>
        /// These commands have no change notification, so they must be assigned before the row is
        /// bound.
        /// </summary>
        public Command CommandAddtoList { get; set; }

        public Command CommandSuggestionsTap { get; set; }

        public Command CommandBuySubscription { get; set; }
    }
}
