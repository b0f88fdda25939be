/*
 * Data shape for a registration reply, nested as Data, CreateNewCustomer, Customer and Response;
 * the innermost level holds the status code, the new customer id and a message, and the outer
 * class inherits from UnauthenticatedErrorModel.
 */
namespace SOLNERIO.Models.ResponseModels
{
    public class UserRegistrationResponseModel : UnauthenticatedErrorModel
    {
        public DataUser Data { get; set; }

    }

    public class ResponseUser

    {
        public int Code { get; set; }

        public int Customer_id { get; set; }

        public string Message { get; set; }
    }

    public class CustomerUser
    {

        public ResponseUser Response { get; set; }

    }

    public class CreateNewCustomerUser
    {

        public CustomerUser Customer { get; set; }

    }

    public class DataUser
    {

        public CreateNewCustomerUser CreateNewCustomer { get; set; }

    }
}
