/*
 * Customer preference list: PreferredListResponseModel.Data.Preferences.AllRecords lists one
 * AllRecordPreferred per saved preference, with customer, brand, parent, ids, a numeric Type and a
 * Score.
 */
using System;
using System.Collections.Generic;

namespace SOLNERIO.Models.ResponseModels
{
    public class PreferredListResponseModel : UnauthenticatedErrorModel
    {
        public DataPreferred Data { get; set; }
    }

    public class AllRecordPreferred
    {
        public int Customer_id { get; set; }
        public string Brand { get; set; }
        public string Parent { get; set; }
        public int Parent_id { get; set; }
        public int Primary_id { get; set; }
        public int Type { get; set; }
        /// <summary>
        /// Score is text; parse it before sorting, since "9.5" orders after "10.0" as a string.
        /// </summary>
        public string Score { get; set; }
    }

    public class PreferencesPreferred
    {
        public List<AllRecordPreferred> AllRecords { get; set; }
    }

    public class DataPreferred
    {
        public PreferencesPreferred Preferences { get; set; }
    }

}
