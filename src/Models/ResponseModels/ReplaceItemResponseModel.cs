/*
 * Reply to replacing a list item: Data.ReplaceListItem carries an int status Code and a Comment
 * under the UnauthenticatedErrorModel base.
 */
namespace SOLNERIO.Models.ResponseModels
{
    public class DataReplace
    {
        public ReplaceListItemReplace ReplaceListItem { get; set; }
    }

    public class ReplaceListItemReplace
    {
        public int Code { get; set; }
        public string Comment { get; set; }
    }

    public class ReplaceItemResponseModel : UnauthenticatedErrorModel
    {
        public DataReplace Data { get; set; }
    }
}
