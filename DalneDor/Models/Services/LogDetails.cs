/*
 * Error entry of a LogRequest: where an error happened and its message.
 */
namespace DalneDor.Models.Services
{
    public class LogDetails
    {
        public string ErrorLocation { get; set; }

        public string ErrorMessage { get; set; }
    }
}
