/*
 * Plain data holders: a store item with an id, a name and a command, and a chosen store with its
 * banner id, name and sequence text.
 */
using Microsoft.Maui.Controls;

namespace SOLNERIO.Models
{
    public class ByDefultFavoriteStoresModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public Command DragStartingCommand { get; set; }
    }

    public class SelectedFavouriteStores
    {
        public int Bannerid { get; set; }
        public string Bannername { get; set; }
        public string Sequence { get; set; }
    }
}
