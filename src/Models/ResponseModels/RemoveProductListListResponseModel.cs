/*
 * Reply to removing items from a list: Data.RemoveListItems carries an int status Code and a
 * Comment under the UnauthenticatedErrorModel base.
 */
namespace SOLNERIO.Models.ResponseModels
{
    public class RemoveProductListResponseModel : UnauthenticatedErrorModel
    {
        public DataRemoveProduct Data { get; set; }
    }

    public class DataRemoveProduct
    {
        public RemoveListItemsRemoveProduct RemoveListItems { get; set; }
    }

    public class RemoveListItemsRemoveProduct
    {
        public int Code { get; set; }
        public string Comment { get; set; }
    }
}
