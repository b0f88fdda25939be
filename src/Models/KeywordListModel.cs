/*
 * A plain keyword search result with its type, id, product count, category and category id, plus
 * search and add-to-list commands set by the caller.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace SOLNERIO.Models
{
    public class KeywordListModel
    {
        public string Value { get; set; }

        public string Type { get; set; }

        public int Primary_id { get; set; }

        public int Countofproduct { get; set; }

        public string Category { get; set; }

        public int CategoryId { get; set; }

        public Microsoft.Maui.Controls.Command CommandKeywordSearch { get; set; }
        public Microsoft.Maui.Controls.Command CommandAddtoList { get; set; }
    }
}
