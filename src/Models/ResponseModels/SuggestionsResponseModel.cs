/*
 * Nested data shapes for an auto-suggestion reply: SuggestionsResponseModel holds Data, which
 * holds AutoSuggestions with a status code, a comment and a list of detail entries. The outer
 * class inherits from UnauthenticatedErrorModel.
 */
using System;
using System.Collections.Generic;

namespace SOLNERIO.Models.ResponseModels
{
    public class AutoSuggestionsDatabase
    {
        public int Code { get; set; }

        public string Comment { get; set; }

        public List<DetailDatabase> Details { get; set; }

    }

    public class DataDatabase
    {
        public AutoSuggestionsDatabase AutoSuggestions { get; set; }

    }

    public class DetailDatabase
    {
        public int Primary_id { get; set; }

        public string Value { get; set; }

        public int Upc_count { get; set; }

        public string Type { get; set; }

        public string Preferred { get; set; }

        public string Score { get; set; }

        /// <summary>
        /// Nullable, so a detail entry may carry no parent id.
        /// </summary>
        public int? Parent_id { get; set; }

        public string Parent_name { get; set; }


    }

    public class SuggestionsResponseModel : UnauthenticatedErrorModel
    {
        public DataDatabase Data { get; set; }

    }
}
