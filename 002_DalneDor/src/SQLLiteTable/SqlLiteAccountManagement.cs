using System;
using DalneDor.Services;
using SQLite;
using System.Threading.Tasks;
using DalneDor.Common;
using Xamarin.Forms;

namespace DalneDor.SQLLiteTable
{
    public class SqlLiteAccountManagement
    {
        SQLiteConnection sqlconnection;
        public SqlLiteAccountManagement()
        {
            sqlconnection = DependencyService.Get<ISQLite>().GetConnection();
        }
        public async Task SaveRegistrationRecord(RegistrationService registrationService)
        {
            try
            {
                AccountModel record = new AccountModel { Email = registrationService.Email, FirstName = registrationService.FirstName, LastName = registrationService.LastName, Password = registrationService.Password };
                await Task.Run(() =>
                {
                    return sqlconnection.Insert(record);
                });
            }
            catch (Exception ex)
            {
                LogManager.Savelog(ex.StackTrace, ex.Message);
            }
        }

    }
}
