/*
 * Data shape for an OTP validation reply: Data leads to OtpVerifiCationLatest, which carries the
 * validation result, an access token, several true/false flags and the subscription details.
 */
using System;

namespace SOLNERIO.Models.ResponseModels
{
    public class DataGenratedOTP
    {
        public OtpVerifiCationLatestGenratedOTP OtpVerifiCationLatest { get; set; }

    }

    public class OtpVerifiCationLatestGenratedOTP
    {
        public string? Device_id { get; set; }
        /// <summary>
        /// An int rather than a bool like the flags below, so it keeps whatever number the reply
        /// sends.
        /// </summary>
        public int IscodeValidated { get; set; }
        public int Code { get; set; }
        public string? Comment { get; set; }
        public string? Access_token { get; set; }
        public bool preference { get; set; }
        public bool ValuePack { get; set; }
        public bool Is_subscribed { get; set; }

        public bool Old_user { get; set; }

        public bool FavoriteStore { get; set; }

        public bool CustomerProfile { get; set; }
   
        public string Store_type { get; set; }

        public string Magicotp { get; set; }
        
        public SubscriptionDetailsGenratedOTP Subscription_details { get; set; }

    }

    public class ValidateGeneratedOTPResponseModel : UnauthenticatedErrorModel
    {
        public DataGenratedOTP Data { get; set; }

    }

    public class SubscriptionDetailsGenratedOTP
    {
        /// <summary>
        /// Start_date stays as text while End_date is typed as DateTime, so only the end date can
        /// be compared as a date without parsing.
        /// </summary>
        public string Start_date { get; set; }

        public DateTime  End_date { get; set; }

        public string Product_id { get; set; }
    }
}
