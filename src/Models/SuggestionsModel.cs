/*
 * A plain suggestion row; BaseViewModel.SpeechShowSuggestions fills it from LatestSuggestion rows
 * and leaves Parent_id at zero.
 */
namespace SOLNERIO.Models
{
    public class SuggestionsModel
    {
        public int Id { get; set; }
        public string SuggestionText { get; set; }
        public string Type { get; set; }
        public int Upc_count { get; set; }
        public int Parent_id { get; set; }
        public string Parent_name { get; set; }
    }
}
