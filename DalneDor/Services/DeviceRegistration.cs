/*
 * Registration data for a device: its id, a registration key and the operating system as an
 * integer code.
 */
namespace DalneDor.Services
{
    public class DeviceRegistration
    {
        public string DeviceID { get; set; }

        public string DeviceRegisterKey { get; set; }

        public int DeviceOS { get; set; }

    }
}
