/*
 * Platform hook that returns a sqlite-net connection; CreateSQLiteTable uses it to create tables.
 */
using SQLite;

namespace DalneDor
{
    public interface ISQLite
    {
        SQLiteConnection GetConnection();
    }
}
