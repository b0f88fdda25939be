/*
 * Reply to saving a purchase: Data.SavePurchase carries an int status Code and a Comment beneath
 * the UnauthenticatedErrorModel base members.
 */
namespace SOLNERIO.Models.ResponseModels
{
    public class DataSubscription
    {
        public SavePurchaseSubscription SavePurchase { get; set; }
    }

    public class SubscriptionStatusResponseModel : UnauthenticatedErrorModel
    {
        public DataSubscription Data { get; set; }
    }

    public class SavePurchaseSubscription
    {
        public int Code { get; set; }
        public string Comment { get; set; }
    }
}
