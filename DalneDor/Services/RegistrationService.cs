namespace DalneDor.Services
{
    /// <summary>
    /// Request body of api/Account/Register; ExternalRegistrationService adds the provider fields.
    /// Platform is the device platform number (1 = Android).
    /// </summary>
    public class RegistrationService
    {
        public string Email { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Password { get; set; }

        public string ConfirmPassword { get; set; }

        public string DeviceToken { get; set; }

        public int Platform { get; set; }

        public string StateName { get; set; }

        public string DeviceID { get; set; }

        public bool DiscountTickets { get; set; }

        public bool FreeTickets { get; set; }

        public bool ShowPriceBubbleOnMap { get; set; }
    }
}
