/*
 * Reply to saving list items: Data.SaveListItems carries an int status Code and a Comment, with
 * the UnauthenticatedErrorModel members at the top level.
 */
namespace SOLNERIO.Models.ResponseModels
{
    public class DataSaveList
    {
        public SaveListItemsSaveList SaveListItems { get; set; }
    }

    public class SaveListResponseModel : UnauthenticatedErrorModel{
        public DataSaveList Data { get; set; }
    }

    public class SaveListItemsSaveList
    {
        public int Code { get; set; }
        public string Comment { get; set; }
    }
}
