/*
 * Carries one company search result with its score, parent, preferred state, score colour and its
 * search, add-to-list and subscription commands. None of its properties notify, so values must be
 * final before binding.
 */
using System;
using Microsoft.Maui.Controls;

namespace SOLNERIO.Models
{
    public class CompanyListModel
    {
        public string Type { get; set; }
        public string Value { get; set; }
        public string Score { get; set; }
        public int Primary_id { get; set; }
        public string Parent { get; set; }
        public int ParentId { get; set; }
        public string IsPreferredOrNot { get; set; }
        public bool IsVscoreVisible { get; set; }
        public bool IsSubscribed { get; set; }
        public string VScoreColor { get; set; }

        public Command CommandBuySubscription { get; set; }

        public Command CommandCompanySearch { get; set; }
        public Command CommandAddtoList { get; set; }
    }
}
