/*
 * Saved list reply: Data.GetListItems carries Code, Comment, the list Note and Details, one
 * DetailSavedData per item with keyword, category, brand, id, score and mark.
 */
using System.Collections.Generic;

namespace SOLNERIO.Models.ResponseModels
{
    public class DataSavedData
    {
        public GetListItemsSavedData GetListItems { get; set; }
    }

    public class DetailSavedData
    {
        public bool IsCategoryVisible { get; set; }
        public string Keyword { get; set; }
        public string Category_name { get; set; }
        public string Brand { get; set; }
        public int Item_id { get; set; }
        /// <summary>
        /// Score is a string while Item_id and Mark are ints, so parse Score before any numeric
        /// use.
        /// </summary>
        public string Score { get; set; }
        public string AssginedTextColor { get; set; }
        public string ActiveInactiveSource { get; set; }
        public int Mark { get; set; }
    }

    public class GetListItemsSavedData
    {
        public int Code { get; set; }
        public string Comment { get; set; }
        public string Note { get; set; }
        public List<DetailSavedData> Details { get; set; }
    }

    public class SavedListDataResponseModel : UnauthenticatedErrorModel
    {
        public DataSavedData Data { get; set; }
    }
}
