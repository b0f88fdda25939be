/*
 * Reply to removing a preferred item: Data.RemovePreferredItem carries a Code and a Comment, both
 * strings, so status checks compare text.
 */
using SOLNERIO.Models.ResponseModels;

namespace SOLNERIO.Models.ResponseModels
{
    public class RemoveFromPreferedornotResponseModel : UnauthenticatedErrorModel
    {
        public DataPreferredOrNot Data { get; set; }
    }

    public class DataPreferredOrNot
    {
        public RemovePreferredItemPreferredOrNot RemovePreferredItem { get; set; }
    }

    public class RemovePreferredItemPreferredOrNot
    {
        public string Code { get; set; }
        public string Comment { get; set; }
    }
}
