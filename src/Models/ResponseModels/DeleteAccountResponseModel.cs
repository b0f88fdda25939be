/*
 * Reply shape whose Data.DeleteCustomer holds just a status Code and a Comment; the inherited
 * Errors list sits beside Data.
 */
namespace SOLNERIO.Models.ResponseModels
{
    public class DeleteAccountResponseModel : UnauthenticatedErrorModel
    {
        public DataDeleteAccount Data { get; set; }
    }

    public class DataDeleteAccount
    {
        public DeleteCustomerDeleteAccount DeleteCustomer { get; set; }
    }

    public class DeleteCustomerDeleteAccount
    {
        public int Code { get; set; }
        public string Comment { get; set; }
    }
}
