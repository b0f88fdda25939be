/*
 * Gives the private nested PageState class of ProductDetails a constructor that does nothing.
 */
using SOLNERIO.Helper;
using SOLNERIO.Models;

namespace SOLNERIO.Views;

public partial class ProductDetails :ContentPage
{
    private sealed partial class PageState
    {
        public PageState()
        {
        }
    }
}
