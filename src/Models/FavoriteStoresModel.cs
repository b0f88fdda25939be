/*
 * A favourite store's id and name, with a drag-start command for reordering.
 */
using Microsoft.Maui.Controls;

namespace SOLNERIO.Models
{
    public class FavoriteStoresModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public Command DragStartingCommand
        {
            get;
            set;
        }
    }
    
}
