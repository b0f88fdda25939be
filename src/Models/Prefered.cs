using Microsoft.Maui.Controls;

namespace SOLNERIO.Models
{
    // A parent company in the Buy (ProductName, IdPreferred) or Don't buy (DProductName, IdDontPreferred) list.
    public class Prefered
    {
        /// <summary>
        /// An entry fills either the Buy members or the Don't buy members. Parent_id and Score are
        /// shared by both lists.
        /// </summary>
        public string ProductName { get; set; }
        public string DProductName { get; set; }
        public int IdPreferred { get; set; }
        public int IdDontPreferred { get; set; }
        public int Parent_id { get; set; }
        public string Score { get; set; }
        /// <summary>
        /// Each list has its own add and remove command.
        /// </summary>
        public Command CommandBuyList { get; set; }
        public Command CommandRemovePreferred { get; set; }
        public Command CommandDontBuyList { get; set; }
        public Command CommandRemoveDontPreferred { get; set; }
    }
}
