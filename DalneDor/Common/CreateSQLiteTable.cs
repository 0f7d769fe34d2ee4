/*
 * Gets the platform SQLite connection through the dependency service and makes sure the account,
 * device and view-history tables exist, using sqlite-net's CreateTable.
 */
using DalneDor.SQLLiteTable;
using Xamarin.Forms;

namespace DalneDor.Common
{
    public class CreateSQLiteTable
    {
        SQLite.SQLiteConnection sqlconnection;

        public CreateSQLiteTable()
        {
            // DependencyService.Get returns null when no ISQLite implementation is registered for
            // the platform, so this line would then throw.
            sqlconnection = DependencyService.Get<ISQLite>().GetConnection();
            // Create Tables  
            sqlconnection.CreateTable<AccountModel>();
            sqlconnection.CreateTable<DeviceDetails>();
            sqlconnection.CreateTable<ViewEventsHistory>();
        }
    }
}
