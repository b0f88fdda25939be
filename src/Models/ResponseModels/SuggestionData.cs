/*
 * Wraps one LatestSuggestions value; it has no Errors list.
 */
namespace SOLNERIO.Models.ResponseModels
{
    public class SuggestionData
    {
        public LatestSuggestions LatestSuggestions { get; set; }
    }
}
