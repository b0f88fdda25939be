/*
 * Reply shape read as Data.CategoryDetail: a status Code, a Comment and DetailsList, whose rows
 * give a suggestion's id and Value with its Upc_count, parent id and name, and Category. Score and
 * Preferred arrive as strings, with Errors inherited.
 */
namespace SOLNERIO.Models.ResponseModels
{
    public class CategorySuggestionsResponseModel : UnauthenticatedErrorModel
    {
        public DataSuggestion Data { get; set; }
    }

    public class DataSuggestion
    {
        public CategoryDetailSuggestion CategoryDetail { get; set; }
    }

    public class CategoryDetailSuggestion
    {
        public int Code { get; set; }
        public string Comment { get; set; }
        public List<DetailsListSuggestion> DetailsList { get; set; }
    }

    public class DetailsListSuggestion
    {
        public int Primary_id { get; set; }
        public string Value { get; set; }
        public int Upc_count { get; set; }
        public int Parent_id { get; set; }
        public string Score { get; set; }
        public string Preferred { get; set; }
        public string Parent { get; set; }
        public string Category { get; set; }
    }
}
