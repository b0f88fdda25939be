/*
 * Subscription check reply: Data.Subscription gives Is_subscribed and a Comment, and an absent
 * flag reads as false. SubscriptionResponseModel doesn't derive from UnauthenticatedErrorModel.
 */
namespace SOLNERIO.Models.ResponseModels
{
    public class SubscriptionSuscrip
{
    public bool Is_subscribed { get; set; }
    public string Comment { get; set; }
}

public class DataSuscrip
{
    public SubscriptionSuscrip Subscription { get; set; }
}

public class SubscriptionResponseModel
{
    public DataSuscrip Data { get; set; }
}

}
