/*
 * Turns a registration into an account row, stores a PBKDF2 hash in place of the plain password,
 * and inserts the row on a background thread. Any failure, in hashing or in the insert, is logged
 * and swallowed, so the returned task completes normally either way.
 */
using System;
using DalneDor.Services;
using SQLite;
using System.Security.Cryptography;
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
                // Only a salted hash of the password is kept, as "salt:hash" in Base64.
                var hash = new Rfc2898DeriveBytes(registrationService.Password, 16, 10000);
                // Rfc2898DeriveBytes with a salt size of 16 and 10000 iterations creates a random
                // 16-byte salt, and GetBytes(32) yields a 32-byte key, so the stored text is two
                // Base64 parts joined by the colon.
                AccountModel record = new AccountModel { Email = registrationService.Email, FirstName = registrationService.FirstName, LastName = registrationService.LastName, Password = Convert.ToBase64String(hash.Salt) + ":" + Convert.ToBase64String(hash.GetBytes(32)) };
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
