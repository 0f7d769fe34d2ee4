/*
 * Row type holding a device token and a platform code; SQLite assigns AutoId on insert.
 */
using SQLite;

namespace DalneDor.SQLLiteTable
{
    public class DeviceDetails
    {
        [PrimaryKey, AutoIncrement]
        public int AutoId { get; set; }
        public int Platform { get; set; }
        public string DeviceToken { get; set; }
    }
}
