/*
 * Common reply fields: an HTTP status code, an error message and a validity flag, which other
 * response classes inherit.
 */
using System.Net;

namespace DalneDor.Services.Response
{
    public class ResponseMessage
    {
        public HttpStatusCode ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
        public bool IsValid { get; set; }
    }
}
