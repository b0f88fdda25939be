/*
 * Holds a single gender text value, for example as a picker item.
 */
using CommunityToolkit.Maui.Converters;

namespace SOLNERIO.Models
{
    public class GenderModel
    {
        public string Gender { get; set; }
    }
}
