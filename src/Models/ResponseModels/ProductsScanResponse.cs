/*
 * Data shapes for a product scan reply: a status code, a comment, a total count kept as text, the
 * item list and paging info, plus a price value with its currency.
 */
using System.Collections.Generic;
using SOLNERIO.ViewModels;

namespace SOLNERIO.Models.ResponseModels
{
    public class ProductsScanResponse
    {
        public int Code { get; set; }

        public string Comment { get; set; }

        public string Total_count { get; set; }

        public List<ItemScanResponse> Items { get; set; }

        public PageInfoScanResponse Page_info { get; set; }
    }

    public class RegularPriceScanResponse
    {
        public string Value { get; set; }

        public string Currency { get; set; }

    }
}
