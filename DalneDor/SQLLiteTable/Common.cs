/*
 * Constructing it gets the platform SQLite connection and creates the account, device and history
 * tables if they do not already exist.
 */
using SQLite;
using Xamarin.Forms;

namespace DalneDor.SQLLiteTable
{
    public class Common
    {
        SQLiteConnection sqlconnection;
        public Common()
        {
            sqlconnection = DependencyService.Get<ISQLite>().GetConnection();
            sqlconnection.CreateTable<AccountModel>();
            sqlconnection.CreateTable<DeviceDetails>();
            sqlconnection.CreateTable<ViewEventsHistory>();
        }
    }
}
