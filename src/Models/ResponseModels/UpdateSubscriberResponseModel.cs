/*
 * Data shapes for two replies: UpdateOSAndSubscription goes from Data to SaveTempData, with a code
 * and comment kept as strings, and UpdateSubscriberResponseModel goes from Data to
 * UpdateCustomerSubscription, with an integer code and a comment.
 */
using SOLNERIO.Models.ResponseModels;

namespace SOLNERIO.Models.ResponseModels
{
    public class DataUpdate
    {

        public DataUpdate()
        {
            SaveTempData = new SaveTempDataUpdate();
        }

        public SaveTempDataUpdate SaveTempData { get; set; }

    }

    public class UpdateOSAndSubscription : UnauthenticatedErrorModel
    {
        /// <summary>
        /// Together with the DataUpdate constructor this fills the chain down to SaveTempData, so
        /// reading Data.SaveTempData on a newly built object does not meet null.
        /// </summary>
        public UpdateOSAndSubscription()
        {
            Data = new DataUpdate();
        }
        public DataUpdate Data { get; set; }

    }

    public class SaveTempDataUpdate
    {

        public string Code { get; set; }

        public string Comment { get; set; }

    }

    public class DataUpdateSubscriber
    {
            
        public UpdateCustomerSubscriptionUpdateSubscriber UpdateCustomerSubscription { get; set; }

    }

    public class UpdateSubscriberResponseModel : UnauthenticatedErrorModel
    {
        public DataUpdateSubscriber Data { get; set; }

    }

    public class UpdateCustomerSubscriptionUpdateSubscriber
    {

        public int Code { get; set; }

        public string Comment { get; set; }

    }
}
