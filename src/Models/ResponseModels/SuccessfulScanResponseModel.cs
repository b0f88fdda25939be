/*
 * Successful scan reply: Data.Products holds the scanned products. ItemScanResponse describes one
 * product with a name, score, SKU, category list, brand, parent and a price nested as
 * Price_range.Minimum_price.Regular_price, and PageInfoScanResponse gives page size and current
 * page. Each level is a plain settable class left null when its key is missing.
 */
using System.Collections.Generic;

namespace SOLNERIO.Models.ResponseModels
{
    public class SuccessfulScanResponseModel : UnauthenticatedErrorModel
    {
        public DataScanResponse Data { get; set; }
    }

    public class BrandScanResponse
    {
        public string Brand { get; set; }
    }

    public class CategoryScanResponse
    {
        public string Uid { get; set; }
        public string Name { get; set; }
        public string Level { get; set; }
    }

    public class DataScanResponse
    {
        public ProductsScanResponse Products { get; set; }
    }

    public class ItemScanResponse
    {
        public string Name { get; set; }
        /// <summary>
        /// Score is double here, where ItemRapid uses decimal for the same field.
        /// </summary>
        public double Score { get; set; }
        public string Sku { get; set; }
        public List<CategoryScanResponse> Categories { get; set; }
        public BrandScanResponse Brand { get; set; }
        public ParentScanResponse Parent { get; set; }
        public PriceRangeScanResponse Price_range { get; set; }
    }

    public class MinimumPriceScanResponse
    {
        public RegularPriceScanResponse Regular_price { get; set; }
    }

    public class PageInfoScanResponse
    {
        public int Page_size { get; set; }
        public int Current_page { get; set; }
    }

    public class ParentScanResponse
    {
        public string Parent { get; set; }
        /// <summary>
        /// Unlike ParentRapid, this parent also carries a numeric Parent_id, which is 0 when the
        /// key is absent.
        /// </summary>
        public int Parent_id { get; set; }
    }

    public class PriceRangeScanResponse
    {
        public MinimumPriceScanResponse Minimum_price { get; set; }
    }
}
