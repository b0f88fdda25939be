/*
 * A flat row model for search results that keeps two parallel sets of fields side by side, each
 * with its own id, parent, category, score, colour, preference text, icon source and visibility
 * flag. None of its properties raise change notification, so values must be in place before the
 * row is bound.
 */
using Microsoft.Maui.Controls;

namespace SOLNERIO.Models
{
    // A search result row: F* members for a best match, N*/Name/VScore members for a non-best match.
    public class OpenSearchModel
    {
        public string FName { get; set; }
        public int FNameId { get; set; }
        public string FType { get; set; }
        public string FParent { get; set; }
        public int FParentid { get; set; }
        public string FCategory { get; set; }
        /// <summary>
        /// Category ids are strings in both sets, while name and parent ids are ints.
        /// </summary>
        public string FCategoryId { get; set; }
        public string FVScore { get; set; }
        public string FVScoreColor { get; set; }
        public string IsPreferredorNot { get; set; }
        public string PreferredorDontIconSource { get; set; }
        public bool IsPreferredSourceVisible { get; set; }

        public string Name { get; set; }
        public int NameId { get; set; }
        public string Type { get; set; }
        public string NParent { get; set; }
        public int NParentId { get; set; }
        public string NCategory { get; set; }
        public string NCategoryId { get; set; }
        public string VScore { get; set; }
        public string VScoreColor { get; set; }
        public string IsNonPreferredorNot { get; set; }
        public string NonBestmatchSource { get; set; }
        public bool IsNonBestMatchVisible { get; set; }

        public bool IsSeperatorVisible { get; set; }
        public bool IsSubscribed { get; set; }
        public bool IsVScoreVisible { get; set; }

        /// <summary>
        /// Each kind of match has its own tap command; all four commands are filled in by the code
        /// that builds the row.
        /// </summary>
        public Command CommandOpenSearch { get; set; }
        public Command CommandNonOpenSearch { get; set; }
        public Command CommandBuySubscription { get; set; }
        public Command CommandAddtoList { get; set; }
    }
}
