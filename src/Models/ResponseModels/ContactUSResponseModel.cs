/*
 * Reply shape whose Data.CreateSupportTicket carries only a status Code and a Comment, with errors
 * in the inherited Errors list.
 */
namespace SOLNERIO.Models.ResponseModels
{
    public class ContactUSResponseModel : UnauthenticatedErrorModel
    {
        public DataContactUS Data { get; set; }
    }

    public class DataContactUS
    {
        public CreateSupportTicketContactUS CreateSupportTicket { get; set; }
    }

    public class CreateSupportTicketContactUS
    {
        public int Code { get; set; }
        public string Comment { get; set; }
    }
}
