/*
 * Row type for stored accounts; SQLite assigns ID on insert, and Password holds the salted hash.
 */
using SQLite;

namespace DalneDor.SQLLiteTable
{
    public class AccountModel
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
    }
}
