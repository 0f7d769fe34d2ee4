/*
 * Adds to ResponseMessage whether the device is new and a customer id.
 */
namespace DalneDor.Services.Response
{
    public class RegisterDeviceResponse : ResponseMessage
    {
        public bool IsNewDevice { get; set; }

        public string CustomerId { get; set; }
    }
}
