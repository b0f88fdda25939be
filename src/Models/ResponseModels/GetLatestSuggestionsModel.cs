/*
 * Response shapes for latest suggestions: a LatestSuggestions block carries a status Code, a
 * Comment and a list of Detail entries, and GetLatestSuggestionsResponseModel adds a Data property
 * to the UnauthenticatedErrorModel members.
 */
using System;
using System.Collections.Generic;
namespace SOLNERIO.Models.ResponseModels
{
    public class Detail
{
    public int primary_id { get; set; }
    public string Value { get; set; }
    public int UpcCount { get; set; }
    public string Type { get; set; }
    public string parent_name { get; set; }
}

public class LatestSuggestions
{
    public int Code { get; set; }
    public string Comment { get; set; }
    public List<Detail> Details { get; set; }
}

public class GetLatestSuggestionsResponseModel : UnauthenticatedErrorModel
{
    public SuggestionData Data { get; set; }
}

}
