/*
 * Reply shape for recording a customer search: Data.CreateCustomerSearch.Search_term echoes the
 * term, customer id, OS, IP address and a numeric type. Unlike most replies here,
 * HistoryResponseModel doesn't derive from UnauthenticatedErrorModel.
 */
using System;

namespace SOLNERIO.Models.ResponseModels
{
    public class HistoryResponseModel
{
    public DataHistory Data { get; set; }
}

public class SearchTermHistory
{
    public string Term { get; set; }
    public string Customer_id { get; set; }
    public string Os { get; set; }
    public string Ip_address { get; set; }
    public int Type { get; set; }
}

public class CreateCustomerSearchHistory
{
    public SearchTermHistory Search_term { get; set; }
}

public class DataHistory
{
    public CreateCustomerSearchHistory CreateCustomerSearch { get; set; }
}

}
