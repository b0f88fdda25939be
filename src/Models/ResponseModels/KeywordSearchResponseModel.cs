/*
 * Keyword search reply: Data.SearchByArguement holds a Code, a Comment and a list of DetailKeyword
 * matches, each with value, type, ids, product count and category.
 */
using System;
using System.Collections.Generic;

namespace SOLNERIO.Models.ResponseModels
{
    public class KeywordSearchResponseModel : UnauthenticatedErrorModel
{
    public DataKeyword Data { get; set; }
}

public class DataKeyword
{
    public SearchByArguementKeyword SearchByArguement { get; set; }
}

public class DetailKeyword
{
    public string Value { get; set; }
    public string Type { get; set; }
    public int Primary_id { get; set; }
    public int Countofproduct { get; set; }
    public string Category { get; set; }
    /// <summary>
    /// Newtonsoft matches names ignoring case but not underscores, so this attribute is what maps
    /// the category_id key onto CategoryId.
    /// </summary>
    [Newtonsoft.Json.JsonProperty("category_id")] public int CategoryId { get; set; }
}

public class SearchByArguementKeyword
{
    public int Code { get; set; }
    public string Comment { get; set; }
    public List<DetailKeyword> Details { get; set; }
}

}
