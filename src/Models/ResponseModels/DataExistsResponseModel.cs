/*
 * Reply shape nested one level deeper than its siblings: Data.PreferencesValidate.Records holds
 * the status Code, a Type string and a Comment, with the inherited Errors beside Data.
 */
namespace SOLNERIO.Models.ResponseModels
{
    public class DataExistsResponseModel : UnauthenticatedErrorModel
    {
        public DataExists Data { get; set; }
    }

    public class DataExists
    {
        public PreferencesValidateExists PreferencesValidate { get; set; }
    }

    public class PreferencesValidateExists
    {
        public RecordsExists Records { get; set; }
    }

    public class RecordsExists
    {
        public int Code { get; set; }
        public string Type { get; set; }
        public string Comment { get; set; }
    }
}
