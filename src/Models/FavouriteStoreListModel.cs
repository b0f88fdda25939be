/*
 * A plain store id and name with no change notification.
 */
namespace SOLNERIO.Models
{
    public class FavouriteStoreListModel
    {
        public int Id { get; set; }
        public string StoreName { get; set; }
    }
}
