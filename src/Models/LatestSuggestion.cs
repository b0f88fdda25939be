using SQLite;

namespace SOLNERIO.Models
{
    // A row of the local suggestions table, filled from the LatestSuggestions query (Type: brand, parent, category, keyword).
    public class LatestSuggestion
    {
        /// <summary>
        /// Primary_id and Type form the unique index IdType, in that column order. An id may repeat
        /// across types but only once per type. Inserting a duplicate pair breaks the unique
        /// constraint.
        /// </summary>
        [Indexed(Name = "IdType", Order = 1, Unique = true)]
        public int Primary_id { get; set; }
        public string Value { get; set; }
        [Indexed(Name = "IdType", Order = 2, Unique = true)]
        public string Type { get; set; }
        public int Upc_count { get; set; }
        /// <summary>
        /// Named in lower case, as the table column is.
        /// </summary>
        public string parent_name { get; set; }
    }
}
