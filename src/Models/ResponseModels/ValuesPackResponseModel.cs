/*
 * Data shape for a value pack creation reply: Data leads to CreateValuePack, which holds the
 * integers Vp1, Vp2 and Vp3, the customer id, a status code and a comment.
 */
namespace SOLNERIO.Models.ResponseModels
{
    public class ValuesPackResponseModel : UnauthenticatedErrorModel
    {
        public DataValuesPack Data { get; set; }

    }

    public class CreateValuePackValuesPack
    {
        public int Vp1 { get; set; }

        public int Vp2 { get; set; }

        public int Vp3 { get; set; }

        public int Customer_id { get; set; }

        public string Comment { get; set; }

        public int Code { get; set; }

    }

    public class DataValuesPack
    {
        public CreateValuePackValuesPack CreateValuePack { get; set; }

    }
}
