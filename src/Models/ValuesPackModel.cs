/*
 * Plain data holders for values packs: a listed pack with id, name and a command, and a chosen
 * pack's id and name.
 */
using Microsoft.Maui.Controls;

namespace SOLNERIO.Models
{
    public class ValuesPackModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public Command DragStartingCommand { get; set; }
    }

    public class SelectedValuesPackModel
    {
        public int ValuePackId { get; set; }
        public string ValuePackName { get; set; }
    }
}
