/*
 * Related-parent reply: Data.GetRelatedParent carries error and status fields, the category path
 * and the current product's score, plus Details listing related parents with brand, score and
 * preferred flag.
 */
using System.Collections.Generic;
using SOLNERIO.Models.ResponseModels;

namespace SOLNERIO.Models.ResponseModels
{
    public class RelatedProductResponseModel : UnauthenticatedErrorModel
    {
        public DataRelated Data { get; set; }
    }

    public class DetailRelated
    {
        public int Brand_id { get; set; }
        public string Score { get; set; }
        public string Parent_name { get; set; }
        public string Brand_name { get; set; }
        public int Parent_id { get; set; }
        public int Preferred { get; set; }
    }

    public class GetRelatedParentRelated
    {
        public int Error { get; set; }
        public int Code { get; set; }
        public string Message { get; set; }
        public int Category_id { get; set; }
        public string Subcategory1 { get; set; }
        /// <summary>
        /// Current_score is a double, while each DetailRelated Score is a string, so convert one
        /// side before comparing.
        /// </summary>
        public double Current_score { get; set; }
        public string Subcategory2 { get; set; }
        public string Category { get; set; }
        public List<DetailRelated> Details { get; set; }
    }

    public class DataRelated
    {
        public GetRelatedParentRelated GetRelatedParent { get; set; }
    }
}
