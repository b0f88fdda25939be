/*
 * Parent product details reply: Data.ParentDetail carries Code, Comment and DetailsList, one entry
 * per product with value, UPC count, score, parent, preferred flag and category.
 */
using System.Collections.Generic;


namespace SOLNERIO.Models.ResponseModels
{
    public class DataProductDetails
    {
        public ParentDetailProductDetails ParentDetail { get; set; }
    }

    public class DetailsListProductDetails
    {
        public int Primary_id { get; set; }
        public string Value { get; set; }
        public int Upc_count { get; set; }
        public string Score { get; set; }
        /// <summary>
        /// Parent_id and Category_id are strings in this model, unlike the int ids elsewhere, so
        /// convert them before matching against ids from other replies.
        /// </summary>
        public string Parent_id { get; set; }
        public string Preferred { get; set; }
        public string Parent { get; set; }
        public string Category { get; set; }
        public string Category_id { get; set; }
    }

    public class ParentDetailProductDetails
    {
        public int Code { get; set; }
        public string Comment { get; set; }
        public List<DetailsListProductDetails> DetailsList { get; set; }
    }

    public class ProductDetailsResponseModel : UnauthenticatedErrorModel
    {
        public DataProductDetails Data { get; set; }
    }
}
