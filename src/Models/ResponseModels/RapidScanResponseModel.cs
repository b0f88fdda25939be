using System.Collections.Generic;

namespace SOLNERIO.Models.ResponseModels
{
    /// <summary>
    /// Product-scan reply: Data.Products gives a Total_count, a page of ItemRapid entries and
    /// Page_info. Each item nests its price as Price_range.Minimum_price.Regular_price, with Value
    /// and Currency, next to a category list, a brand and a parent. RapidScanResponseModel doesn't
    /// derive from UnauthenticatedErrorModel.
    /// </summary>
    public class RapidScanResponseModel
{
    public DataRapid Data { get; set; }
}

public class CategoryRapid
{
    public string Uid { get; set; }
    public string Name { get; set; }
    public string Level { get; set; }
}

public class BrandRapid
{
    public string Brand { get; set; }
}

public class ParentRapid
{
    public string Parent { get; set; }
}

public class RegularPriceRapid
{
    public string Value { get; set; }
    public string Currency { get; set; }
}

public class MinimumPriceRapid
{
    public RegularPriceRapid Regular_price { get; set; }
}

public class PriceRangeRapid
{
    public MinimumPriceRapid Minimum_price { get; set; }
}

public class ItemRapid
{
    public string Name { get; set; }
    /// <summary>
    /// Score is decimal here, while the otherwise matching ItemScanResponse uses double.
    /// </summary>
    public decimal Score { get; set; }
    public string Sku { get; set; }
    public List<CategoryRapid> Categories { get; set; }
    public BrandRapid Brand { get; set; }
    public ParentRapid Parent { get; set; }
    public PriceRangeRapid Price_range { get; set; }
}

public class PageInfoRapid
{
    public int Page_size { get; set; }
    public int Current_page { get; set; }
}

public class ProductsRapid
{
    /// <summary>
    /// Total_count is a string while the page fields are ints; parse it before doing arithmetic
    /// with Page_size.
    /// </summary>
    public string Total_count { get; set; }
    public List<ItemRapid> Items { get; set; }
    public PageInfoRapid Page_info { get; set; }
}

public class DataRapid
{
    public ProductsRapid Products { get; set; }
}

}
