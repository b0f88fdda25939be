/*
 * Reply shape read as Data.ActiveTrailSubscription: a status Code, a Comment and Details, whose
 * End_Date arrives as a plain string, so any date parsing falls to whoever reads it.
 */
namespace SOLNERIO.Models.ResponseModels
{
    public class FreeSubscriptionForNewUser : UnauthenticatedErrorModel
    {
        public DataFreeSubscription Data { get; set; }
    }

    public class DataFreeSubscription
    {
        public ActiveTrailSubscriptionFreeSubscription ActiveTrailSubscription { get; set; }
    }

    public class ActiveTrailSubscriptionFreeSubscription
    {
        public int Code { get; set; }
        public string Comment { get; set; }
        public DetailsFreeSubscription Details { get; set; }
    }

    public class DetailsFreeSubscription
    {
        public string End_Date { get; set; }
    }
}
