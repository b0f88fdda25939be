/*
 * Reply to saving a favourite store: Data.SaveFavouriteStore carries an int status Code and a
 * Comment beneath the UnauthenticatedErrorModel base members.
 */
namespace SOLNERIO.Models.ResponseModels
{
    public class StoreFavouriteStoresResponseModel : UnauthenticatedErrorModel
    {
        public DataFavouriteList Data { get; set; }
    }

    public class DataFavouriteList
    {
        public SaveFavouriteStoreFavouriteList SaveFavouriteStore { get; set; }
    }

    public class SaveFavouriteStoreFavouriteList
    {
        public int Code { get; set; }
        public string Comment { get; set; }
    }
}
