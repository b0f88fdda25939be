/*
 * Free-subscription status reply, with explicit JsonProperty names. The constructors chain, so a
 * new SubscriptionAvailFromAdmin already holds Data, FreeSubscriptionStatus and Details objects,
 * and readers can walk down to EndDatetime without null checks on the intermediate levels. A JSON
 * null on one of those keys still replaces that level with null.
 */
using Newtonsoft.Json;
using SOLNERIO.Models.ResponseModels;

namespace SOLNERIO.Models.ResponseModels
{
    public class SubscriptionAvailFromAdmin : UnauthenticatedErrorModel
    {
        public SubscriptionAvailFromAdmin()
        {
            Data = new DataSubscriptionAvail();
        }
        [JsonProperty("data")]
        public DataSubscriptionAvail? Data { get; set; }
    }

    public class DataSubscriptionAvail
    {
        public DataSubscriptionAvail()
        {
            FreeSubscriptionStatus = new FreeSubscriptionStatusSubscriptionAvail();
        }
        [JsonProperty("freeSubscriptionStatus")]
        public FreeSubscriptionStatusSubscriptionAvail? FreeSubscriptionStatus { get; set; }
    }


    public class DetailsSubscriptionAvail
    {
        /// <summary>
        /// EndDatetime stays a string; parse it before comparing it with the current time.
        /// </summary>
        [JsonProperty("end_datetime")]
        public string? EndDatetime { get; set; }
    }

    public class FreeSubscriptionStatusSubscriptionAvail
    {
        public FreeSubscriptionStatusSubscriptionAvail()
        {
            Details = new DetailsSubscriptionAvail();
        }
        [JsonProperty("code")]
        public int? Code { get; set; }

        [JsonProperty("comment")]
        public string? Comment { get; set; }

        [JsonProperty("details")]
        public DetailsSubscriptionAvail? Details { get; set; }
    }
}
