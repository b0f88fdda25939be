/*
 * Reply to saving an app version: Data.SaveVersion carries an int Code and a Comment.
 */
using SOLNERIO.Models.ResponseModels;

namespace SOLNERIO.Models.ResponseModels
{
    public class DataStoreVersion
    {
        public SaveVersionStoreVersion SaveVersion { get; set; }

    }
    public class StoreVersionResponseModel : UnauthenticatedErrorModel
    {
        /// <summary>
        /// Pre-creating Data means a fresh instance never has Data null, though SaveVersion inside
        /// it still starts null.
        /// </summary>
        public StoreVersionResponseModel()
        {
            Data = new DataStoreVersion();
        }
        public DataStoreVersion Data { get; set; }
    }

    public class SaveVersionStoreVersion
    {
        public int Code { get; set; }
        public string Comment { get; set; }
    }
}
