using DalneDor.Services.Response;

namespace DalneDor.Services
{
    /// <summary>
    /// Reset response carrying a one-time code and the id of the reset request.
    /// </summary>
    public class ResetPasswordResponse: ResponseMessage
    {
        public string OTP { get; set; }

       public int ResetId { get; set; }

    }


    
}
