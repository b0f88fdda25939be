/*
 * Scan history reply: Data.CustomerScannedHistory carries Code, Comment and ScannedHistory, one
 * ScannedHistoryScanned per scanned product with its UPC, category path, parent, brand, score,
 * preferred flag and date.
 */
using System.Collections.Generic;

namespace SOLNERIO.Models.ResponseModels
{
    public class ScannedHistoryResponseModel : UnauthenticatedErrorModel
    {
        public DataScanned Data { get; set; }
    }

    public class CustomerScannedHistoryScanned
    {
        public int Code { get; set; }
        public string Comment { get; set; }
        public List<ScannedHistoryScanned> ScannedHistory { get; set; }
    }

    public class DataScanned
    {
        public CustomerScannedHistoryScanned CustomerScannedHistory { get; set; }
    }

    public class ScannedHistoryScanned
    {
        public int Parent_id { get; set; }
        public string Category { get; set; }
        public string Parent { get; set; }
        public string Subcategory1 { get; set; }
        public string Subcategory2 { get; set; }
        public string Upc { get; set; }
        /// <summary>
        /// Score is a double here, though several other replies keep scores as strings.
        /// </summary>
        public double Score { get; set; }
        public int Preferred { get; set; }
        public string Product_desc { get; set; }
        public int Brand_id { get; set; }
        public string Brand { get; set; }
        /// <summary>
        /// Date stays a string; parse it before sorting, since text order matches time order only
        /// for fixed-width formats.
        /// </summary>
        public string Date { get; set; }
    }
}
