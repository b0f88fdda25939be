/*
 * Reply to a list-heading edit: ReEditheadingResponseModel.Data.EditCustomerList carries only a
 * status Code and a Comment.
 */
namespace SOLNERIO.Models.ResponseModels
{
    public class DataReEdit
{
    public EditCustomerListReEdit EditCustomerList { get; set; }
}

public class EditCustomerListReEdit
{
    public int Code { get; set; }
    public string Comment { get; set; }
}

public class ReEditheadingResponseModel : UnauthenticatedErrorModel
{
    public DataReEdit Data { get; set; }
}

}
