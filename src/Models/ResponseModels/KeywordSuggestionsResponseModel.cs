/*
 * Keyword-suggestion reply: KeywordSuggestionResponseMode.Data.KeywordDetail holds a Code, a
 * Comment and DetailsList, one DetailsListKeywordSuggestions per suggested keyword with its parent
 * and counts.
 */
using System.Collections.Generic;

namespace SOLNERIO.Models.ResponseModels
{
    public class KeywordSuggestionResponseMode : UnauthenticatedErrorModel
    {
        public DataKeywordSuggestions Data { get; set; }
    }

    public class DataKeywordSuggestions
    {
        public KeywordDetailKeywordSuggestions KeywordDetail { get; set; }
    }

    public class DetailsListKeywordSuggestions
    {
        public string Value { get; set; }
        public int Primary_id { get; set; }
        public int Upc_count { get; set; }
        public int Parent_id { get; set; }
        /// <summary>
        /// Score and Preferred are strings here, while other replies type them as numbers, so parse
        /// them before comparing.
        /// </summary>
        public string Score { get; set; }
        public string Preferred { get; set; }
        public string Parent { get; set; }
    }

    public class KeywordDetailKeywordSuggestions
    {
        public int Code { get; set; }
        public string Comment { get; set; }
        public List<DetailsListKeywordSuggestions> DetailsList { get; set; }
    }


}
