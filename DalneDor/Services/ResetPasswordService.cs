namespace DalneDor.Services
{
    /// <summary>
    /// Request body of api/Account/ResetPassword: OTP is the encrypted code, ResetOtpId the
    /// ResetId that ForgotPassword returned.
    /// </summary>
    public class ResetPasswordService
    {
        public string Email { get; set; }

        public string NewPassword { get; set; }

        public string OTP { get; set; }

        public int ResetOtpId { get; set; }
    }
}
