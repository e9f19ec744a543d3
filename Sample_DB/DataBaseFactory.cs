/*
 * Hands out the one shared SQLite-backed IDataBase instance, created on first request.
 */
using Sample_DB.Implementations;
using Sample_DB.Interfaces;

namespace Sample_DB
{
    public static class DataBaseFactory
    {
        public static IDataBase GetDataBaseInstance()
        {
            return SQLiteImp.GetSQLiteDataBase();
        }
    }
}
