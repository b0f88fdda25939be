/*
 * Reply to storing a customer search: Data.CreateCustomerSearch carries Code and Comment and
 * echoes the Search_term with customer id, OS, IP address and type.
 */
namespace SOLNERIO.Models.ResponseModels
{
    public class StoreHistoryResponseModel : UnauthenticatedErrorModel
    {
        public DataStore Data { get; set; }
    }
    public class SearchTermStore
    {
        public string Term { get; set; }
        /// <summary>
        /// Customer_id is an int here but a string in SearchTermHistory.
        /// </summary>
        public int Customer_id { get; set; }
        public string Os { get; set; }
        public string Ip_address { get; set; }
        public int Type { get; set; }
    }

    public class CreateCustomerSearchStore

    {
        public int Code { get; set; }
        public string Comment { get; set; }
        public SearchTermStore Search_term { get; set; }
    }

    public class DataStore
    {
        public CreateCustomerSearchStore CreateCustomerSearch { get; set; }
    }
}
