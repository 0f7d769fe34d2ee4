/*
 * Carries the device id, ReferalCode and email id together as strings.
 */
namespace DalneDor.Services
{
    public class JoinWithReferalCode
    {
        public string DeviceId { get; set; }

        public string ReferalCode { get; set; }

        public string EmailId { get; set; }
    }
}
