/*
 * Reply to removing a list: Data.RemoveList carries an int status Code and a Comment, with the
 * UnauthenticatedErrorModel members beside Data.
 */
namespace SOLNERIO.Models.ResponseModels
{
    public class RemoveListResponseModel : UnauthenticatedErrorModel
    {
        public DataRemoveList Data { get; set; }
    }

    public class DataRemoveList
    {
        public RemoveListRemoveList RemoveList { get; set; }
    }

    public class RemoveListRemoveList
    {
        public int Code { get; set; }
        public string Comment { get; set; }
    }
}
