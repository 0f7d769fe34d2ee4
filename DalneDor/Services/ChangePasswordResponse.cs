/*
 * Holds the old password, the new one and its confirmation as three strings; no matching is done
 * here.
 */
namespace DalneDor.Services
{
    public class ChangePasswordResponse
    {
        public string OldPassword { get; set; }

        public string NewPassword { get; set; }

        public string ConfirmPassword { get; set; }
    }
}
