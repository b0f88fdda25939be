/*
 * Reply shape read as Data.CreateListing, which holds only a status Code and a Comment; failures
 * may also appear in Errors.
 */
namespace SOLNERIO.Models.ResponseModels
{
    public class CreateNewListResponseModel : UnauthenticatedErrorModel
    {
        public DataNewList Data { get; set; }
    }

    public class DataNewList
    {
        public CreateListingNewList CreateListing { get; set; }
    }

    public class CreateListingNewList
    {
        public int Code { get; set; }
        public string Comment { get; set; }
    }
}
