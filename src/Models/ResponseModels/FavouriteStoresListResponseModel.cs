/*
 * Reply shape read as Data.StoreList: a status Code, a Comment and Details, a list of stores each
 * given by its Primary_id and Store_name; errors arrive in the inherited Errors list.
 */
namespace SOLNERIO.Models.ResponseModels
{
    public class FavouriteStoresListResponseModel : UnauthenticatedErrorModel
    {
        public DataFavouriteStores Data { get; set; }
    }

    public class DataFavouriteStores
    {
        public StoreListFavouriteStores StoreList { get; set; }
    }

    public class StoreListFavouriteStores
    {
        public int Code { get; set; }
        public string Comment { get; set; }
        public List<DetailFavouriteStores> Details { get; set; }
    }

    public class DetailFavouriteStores
    {
        public int Primary_id { get; set; }
        public string Store_name { get; set; }
    }
}
