using SOLNERIO.Data;
using SOLNERIO.Helper;
using SOLNERIO.Models;
using SOLNERIO.Repositories;
using static SOLNERIO.Data.ProductsViewModel;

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
