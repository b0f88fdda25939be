/*
 * Reply shape whose Data.SaveListMark holds just a status Code and a Comment, beside the inherited
 * Errors list.
 */
namespace SOLNERIO.Models.ResponseModels
{
    public class CheckedItemsResponseModel : UnauthenticatedErrorModel
    {
        public DataCheckedItems Data { get; set; }
    }

    public class DataCheckedItems
    {
        public SaveListMarkCheckedItems SaveListMark { get; set; }
    }

    public class SaveListMarkCheckedItems
    {
        public int Code { get; set; }
        public string Comment { get; set; }
    }
}
