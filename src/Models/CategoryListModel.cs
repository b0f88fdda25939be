/*
 * A plain category name holder with no change notification.
 */
namespace SOLNERIO.Models
{
    public class CategoryListModel
    {
        public string  Name { get; set; }
    }
}
