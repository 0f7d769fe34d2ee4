/*
 * AgeRange holds a single minimum, and ForgotPasswordService pairs an email with a device id.
 */
namespace DalneDor.Services
{
    public class AgeRange
    {

        public int Min { get; set; }

    }


    public class ForgotPasswordService
    {

        public string Email { get; set; }

        public string DeviceId { get; set; }

    }
}
