/*
 * Contract for a class that hands out a SQLite connection.
 */
using SQLite;

namespace SOLNERIO.Interfaces
{
    public interface ISQLiteDataBase
    {
        SQLiteConnection GetSQLitePath();
    }
}
