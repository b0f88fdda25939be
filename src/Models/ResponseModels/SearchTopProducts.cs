/*
 * Top-products search reply: SearchRespnseModel.Data.SearchTopProducts carries a string Code and
 * Comment plus two lists, Best_matches and Non_best_matches. The two entry classes hold the same
 * fields in a different order, and neither derives from the other, so code handling both lists has
 * to map each one separately.
 */
using System;
using System.Collections.Generic;

namespace SOLNERIO.Models.ResponseModels
{
    public class SearchRespnseModel : UnauthenticatedErrorModel
{
    public DataModel Data { get; set; }
}

public class BestMatchModel
{
    public string Value { get; set; }
    public string Type { get; set; }
    public int Primary_id { get; set; }
    public double Score { get; set; }
    public int Parent_id { get; set; }
    public string Parent { get; set; }
    public string Preferred { get; set; }
    public string Category { get; set; }
    /// <summary>
    /// Category_id is a nullable string, so a missing or null id reads as null, not as 0.
    /// </summary>
    public string? Category_id { get; set; }
}

public class DataModel
{
    public SearchTopProductsModel SearchTopProducts { get; set; }
}

public class NonBestMatchModel
{
    public string Value { get; set; }
    public string Type { get; set; }
    public int Primary_id { get; set; }
    public double Score { get; set; }
    public string Parent { get; set; }
    public string Category { get; set; }
    public int Parent_id { get; set; }
    public string Preferred { get; set; }
    public string? Category_id { get; set; }
}

public class SearchTopProductsModel
{
    public string Code { get; set; }
    public string Comment { get; set; }
    public List<BestMatchModel> Best_matches { get; set; }
    public List<NonBestMatchModel> Non_best_matches { get; set; }
}

}
