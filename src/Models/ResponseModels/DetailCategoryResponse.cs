/*
 * Reply shape read as Data.DetailCategory: a status Code, a Comment and a DetailsList of
 * DetailsListProductDetails rows, with the inherited Errors beside Data.
 */
namespace SOLNERIO.Models.ResponseModels
{
    public class DetailCategoryResponse : UnauthenticatedErrorModel
    {
        public DataDetailCategory Data { get; set; }
    }

    public class DataDetailCategory
    {
        public DetailCategoryDetailCategory DetailCategory { get; set; }
    }

    public class DetailCategoryDetailCategory
    {
        public int Code { get; set; }
        public string Comment { get; set; }
        public List<DetailsListProductDetails> DetailsList { get; set; }
    }
}
