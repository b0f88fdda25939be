/*
 * A keyword suggestion row holding keyword, parent and display fields; only Score raises change
 * notification, through ObservableObject's SetProperty, so any other member changed after the row
 * is bound will not update the view.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Maui.Controls;

namespace SOLNERIO.Models
{
    public class KeywordSuggestionModel : ObservableObject
    {
        public string KeywordName { get; set; }
        public int KeywordId { get; set; }
        public int Upc_Count { get; set; }
        public string Parent { get; set; }
        public int ParentId { get; set; }
        public string Preferred { get; set; }

        private string score;
        public string Score { get => score; set => SetProperty(ref score, value); }

        public string ScoreColour { get; set; }
        public string PreferedOrNotSource { get; set; }
        public bool IsPreferedOrNotVisible { get; set; }
        public bool IsSeperatorVisible { get; set; }
        public bool IsSubscribed { get; set; }
        public bool IsVScoreVisible { get; set; }

        /// <summary>
        /// Both commands are assigned by whoever builds the row; the model never runs them itself.
        /// </summary>
        public Command CommandBuySubscription { get; set; }
        public Command CommandAddtoList { get; set; }
    }
}
