/*
 * Reply shape read as Data.BrandDetail: a status Code, a Comment and DetailsList, whose rows give
 * a Primary_id, a Value and a Category with its Category_id as text, beside the inherited Errors.
 */
namespace SOLNERIO.Models.ResponseModels
{
    public class BrandProductDetailsResponseModel : UnauthenticatedErrorModel
    {
        public DataBrandDetails Data { get; set; }
    }

    public class DataBrandDetails
    {
        public BrandDetailBrandDetails BrandDetail { get; set; }
    }

    public class BrandDetailBrandDetails
    {
        public int Code { get; set; }
        public string Comment { get; set; }
        public List<DetailsListBrandDetails> DetailsList { get; set; }
    }

    public class DetailsListBrandDetails
    {
        public int Primary_id { get; set; }
        public string Value { get; set; }
        public string Category { get; set; }
        public string Category_id { get; set; }
    }
}
