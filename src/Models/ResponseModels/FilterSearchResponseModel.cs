/*
 * Reply shape read as Data.SearchByCompany: a status Code, a Comment and Details, which splits its
 * matches into Best_matches and Non_best_matches of one row type. Each row gives a Type, a Value,
 * a decimal Score, its own and its parent's ids, the Parent name and a Preferred string.
 */
namespace SOLNERIO.Models.ResponseModels
{
    public class FilterSearchResponseModel : UnauthenticatedErrorModel
    {
        public DataFilterSearch Data { get; set; }
    }

    public class DataFilterSearch
    {
        public SearchByCompanyFilterSearch SearchByCompany { get; set; }
    }

    public class SearchByCompanyFilterSearch
    {
        public int Code { get; set; }
        public string Comment { get; set; }
        public DetailsFilterSearch Details { get; set; }
    }

    public class DetailsFilterSearch
    {
        public List<MatchFilterSearch> Best_matches { get; set; }
        public List<MatchFilterSearch> Non_best_matches { get; set; }
    }

    public class MatchFilterSearch
    {
        public string Type { get; set; }
        public string Value { get; set; }
        public decimal Score { get; set; }
        public int Primary_id { get; set; }
        public int Parent_id { get; set; }
        public string Parent { get; set; }
        public string Preferred { get; set; }
    }
}
