/*
 * Describes one history entry: brand, parent, category, sub-category, UPC, score, timestamp text
 * and preferred state, with add-to-list and history commands. Only VScore and the three colour
 * properties raise notifications through the toolkit's ObservableObject. This lets a row's score
 * and colours change after it is shown, while the other fields are fixed when the row is built.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System;

namespace SOLNERIO.Models
{
    public class HistoryModel : ObservableObject
    {
        public string Brand { get; set; }

        public string Parent { get; set; }

        public string Category { get; set; }

        public string SubCategory { get; set; }

        public string UPC { get; set; }

        private string vScore;
        public string VScore {
            get
            {
                return vScore;
            }
            set
            {
                vScore = value;
                OnPropertyChanged(nameof(VScore));
            }
        }

        /// <summary>
        /// Inside this class the name DateTime means this string property, which hides
        /// System.DateTime, so type uses here need System.DateTime in full.
        /// </summary>
        public string DateTime { get; set; }

        /// <summary>
        /// An int flag, while SourcePreferedOrNot holds the matching icon source text.
        /// </summary>
        public int IsPreferedOrNot { get; set; }

        public string SourcePreferedOrNot { get; set; }

        private string scoreColor;

        public string ScoreColor
        {
            get
            {
                return scoreColor;
            }
            set
            {
                scoreColor = value;
                OnPropertyChanged(nameof(ScoreColor));
            }
        }

        private string brandTextColor;

        public string BrandTextColor
        {
            get
            {
                return brandTextColor;
            }
            set
            {
                brandTextColor = value;
                OnPropertyChanged(nameof(BrandTextColor));
            }
        }

        private string parentTextColor;

        public string ParentTextColor
        {
            get
            {
                return parentTextColor;
            }
            set
            {
                parentTextColor = value;
                OnPropertyChanged(nameof(ParentTextColor));
            }
        }

        /// <summary>
        /// Fully qualified because this file has no using for Microsoft.Maui.Controls.
        /// </summary>
        public Microsoft.Maui.Controls.Command CommandAddtoList { get; set; }
        public Microsoft.Maui.Controls.Command CommandHistory { get; set; }
    }
}
