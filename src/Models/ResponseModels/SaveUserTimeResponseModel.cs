/*
 * Reply to saving app use time: data.saveAppUseTime holds a code and a comment, named by explicit
 * JsonProperty attributes and all nullable.
 */
using Newtonsoft.Json;
using SOLNERIO.Models.ResponseModels;
namespace SOLNERIO.Models.ResponseModels
{
    public class SaveTimeData
    {
        [JsonProperty("saveAppUseTime")]
        public SaveAppUseTime? SaveAppUseTime { get; set; }
    }

    public class SaveUserTimeResponseModel 
    {
        [JsonProperty("data")]
        public SaveTimeData? Data { get; set; }
    }

    public class SaveAppUseTime
    {
        /// <summary>
        /// int? lets a missing or null code stay null instead of reading as 0.
        /// </summary>
        [JsonProperty("code")]
        public int? Code { get; set; }

        [JsonProperty("comment")]
        public string? Comment { get; set; }
    }
}
