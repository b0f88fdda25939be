/*
 * Reply to saving a default store: Data.SaveDefaultStore carries an int status Code and a Comment.
 */
namespace SOLNERIO.Models.ResponseModels
{
public class SaveDefaultStoreFavourite
{
    public int Code { get; set; }
    public string Comment { get; set; }
}

public class DataFavourite
{
    public SaveDefaultStoreFavourite SaveDefaultStore { get; set; }
}

public class SaveFavouriteStoreResponseModel : UnauthenticatedErrorModel
{
    public DataFavourite Data { get; set; }
}

}
