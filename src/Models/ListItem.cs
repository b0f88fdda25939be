using Microsoft.Maui.Controls;

namespace SOLNERIO.Models
{
    // A saved list on the Lists page.
    public class ListItem
    {
        /// <summary>
        /// ListId identifies the list in tap and remove actions.
        /// </summary>
        public int ListId { get; set; }
        public string SavedListText { get; set; }
        /// <summary>
        /// IsSeperatorVisible is used to hide the divider on one row, such as the last.
        /// </summary>
        public bool IsSeperatorVisible { get; set; }
        public Command TapCommand { get; set; }
        public Command CommandRemovelist { get; set; }
    }
}
