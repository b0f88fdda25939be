/*
 * Preferred-parent score reply: Data.PreferredParentData holds a Code, a Comment and a single
 * DetailsPreferredVSCore, not a list, naming one parent with its id and score.
 */
namespace SOLNERIO.Models.ResponseModels
{
    public class PreferredVScoreResponseModel : UnauthenticatedErrorModel
    {
        public DataPreferredVSCore Data { get; set; }
    }

    public class DataPreferredVSCore
    {
        public PreferredParentDataPreferredVSCore PreferredParentData { get; set; }
    }

    public class DetailsPreferredVSCore
    {
        public string Parent_name { get; set; }
        /// <summary>
        /// Preferred is an int here, whereas other replies carry the same flag as a string.
        /// </summary>
        public int Preferred { get; set; }
        public int Parent_id { get; set; }
        public string Score { get; set; }
    }

    public class PreferredParentDataPreferredVSCore
    {
        public int Code { get; set; }
        public string Comment { get; set; }
        public DetailsPreferredVSCore Details { get; set; }
    }
}
