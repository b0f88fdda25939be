/*
 * Reply to removing a preference item: Data.RemovePreferenceItem carries Code and Comment as
 * strings, unlike the int Codes of most sibling replies.
 */
namespace SOLNERIO.Models.ResponseModels
{
    public class RemovePreferenceItemRemove
    {
        public string Code { get; set; }
        public string Comment { get; set; }
    }

    public class DataRemove
    {
        public RemovePreferenceItemRemove RemovePreferenceItem { get; set; }
    }

    public class RemoveProductResponseModel : UnauthenticatedErrorModel
    {
        public DataRemove Data { get; set; }
    }
}
