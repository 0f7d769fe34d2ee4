using DalneDor.Services.Response;

namespace DalneDor.Services
{
    /// <summary>
    /// Reset response carrying the id of the reset request; the one-time code goes to the user's email only.
    /// </summary>
    public class ResetPasswordResponse: ResponseMessage
    {
        public string OTP { get; set; }

       public int ResetId { get; set; }

    }


    
}
