/*
 * Reply shape read as Data.CustomerList: a status Code, a Comment and Details, one entry per list
 * with its Name and List_id, plus the inherited Errors.
 */
namespace SOLNERIO.Models.ResponseModels
{
    public class FetchSavedListResponseModel : UnauthenticatedErrorModel
    {
        public DataSavelist Data { get; set; }
    }

    public class DataSavelist
    {
        public CustomerListSavelist CustomerList { get; set; }
    }

    public class CustomerListSavelist
    {
        public int Code { get; set; }
        public string Comment { get; set; }
        public List<DetailSavelist> Details { get; set; }
    }

    public class DetailSavelist
    {
        public string Name { get; set; }
        public int List_id { get; set; }
    }
}
