/*
 * Opens one SQLite connection to a database file in the local application data folder and caches
 * it in a field; the constructor opens it right away and later calls return the cached instance.
 */
using SQLite;
using System;

namespace SOLNERIO.Interfaces
{
    public class SQLiteDroid : ISQLiteDataBase
    {
        private readonly string _databasePath; 
        private SQLiteConnection _connection;
        public SQLiteDroid()
        {
            _databasePath = System.IO.Path.Combine(System.Environment.GetFolderPath
                (System.Environment.SpecialFolder.LocalApplicationData)
                , Helper.Constants.DataBaseName);

            GetSQLitePath();
        }

        public SQLiteConnection GetSQLitePath()
        {
            // A failed open is logged and leaves the field null, so the next call tries again and
            // callers may get null back.
            if (_connection == null)
            {
                try
                {
                    _connection = new SQLiteConnection(_databasePath, true);
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.Message);
                    _connection = null;
                }
            }
            return _connection;
        }
    }
}
