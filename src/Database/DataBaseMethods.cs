using SOLNERIO.Models;
using SQLite;

namespace SOLNERIO.Database
{
    // The app's local store of search suggestions (table LatestSuggestion), kept in the SQLite file of Utility.SQLiteProvider.
    public class DataBaseMethods
    {
        private static DataBaseMethods instance;
        public static DataBaseMethods Instance => instance ??= new DataBaseMethods();

        private readonly SQLiteConnection db;

        private DataBaseMethods()
        {
            db = Utilities.Utility.SQLiteProvider.GetSQLitePath();
            db.CreateTable<LatestSuggestion>();
        }

        // Adds the row, or replaces the row of the same Primary_id and Type; returns the count written.
        public int InsertLatestSuggestions(LatestSuggestion suggestion) => db.InsertOrReplace(suggestion);

        // Rows whose Value contains term (any case), of the given type (all types when type is empty); those starting with term first.
        public List<LatestSuggestion> LatestSuggetion(string term, string type) =>
            db.Query<LatestSuggestion>("select * from LatestSuggestion where instr(lower(Value), lower(?)) > 0 and (? = '' or lower(Type) = lower(?)) order by instr(lower(Value), lower(?)) <> 1, Value collate nocase",
                term, type ?? "", type ?? "", term);

        // Parent companies whose name contains term.
        public List<LatestSuggestion> GetPreferred(string term) => LatestSuggetion(term, "parent");
    }
}
