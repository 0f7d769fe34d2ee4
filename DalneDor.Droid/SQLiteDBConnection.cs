using DalneDor.Common;
using SQLite;
using System;
using System.IO;

[assembly: Xamarin.Forms.Dependency(typeof(DalneDor.Droid.SQLiteDBConnection))]
namespace DalneDor.Droid
{
    /// <summary>
    /// The app's one database file, Utility.SQLiteDBName in the personal folder; the environment
    /// variable DALNEDOR_DATA_DIR names another folder (tests use a temporary one).
    /// </summary>
    public class SQLiteDBConnection : ISQLite
    {
        public static SQLiteConnection SqlDBConnection()
        {
            var folder = Environment.GetEnvironmentVariable("DALNEDOR_DATA_DIR");
            if (string.IsNullOrEmpty(folder))
                folder = Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create);
            Directory.CreateDirectory(folder);
            return new SQLiteConnection(Path.Combine(folder, Utility.SQLiteDBName));
        }

        public SQLiteConnection GetConnection()
        {
            return SqlDBConnection();
        }
    }
}
