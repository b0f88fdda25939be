/*
 * Master auto-suggestion reply: Data.MasterAutoSuggestions carries a Code, a Comment and Details,
 * each DetailMaster giving a value, its type, its primary id and a UPC count.
 */
using System;
using System.Collections.Generic;

namespace SOLNERIO.Models.ResponseModels
{
    public class DataMaster
{
    public MasterAutoSuggestionsMaster MasterAutoSuggestions { get; set; }
}

public class DetailMaster
{
    public int Primary_id { get; set; }
    public string Value { get; set; }
    /// <summary>
    /// Stays 0 when the key is absent from the reply.
    /// </summary>
    public int Upc_count { get; set; }
    public string Type { get; set; }
}

public class MasterAutoSuggestionsMaster
{
    public int Code { get; set; }
    public string Comment { get; set; }
    public List<DetailMaster> Details { get; set; }
}
    public class MasterSuggestionResponseModel : UnauthenticatedErrorModel
    {
        public DataMaster Data { get; set; }
    }
}
