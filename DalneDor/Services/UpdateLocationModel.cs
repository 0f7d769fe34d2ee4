/*
 * Location update: a LatLog string, a state name and the device id.
 */
namespace DalneDor.Services
{
    public class UpdateLocationModel
    {
        public string LatLog { get; set; }

        public string StateName { get; set; }

        public string DeviceId { get; set; }
    }
}
