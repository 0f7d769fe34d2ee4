namespace DalneDor.Services
{
    /// <summary>
    /// Sign-in data that AccountManager.LoginAsync posts as the /Token form fields.
    /// </summary>
    public class LoginInfo
    {
        public string UserName { get; set; }

        public string Password { get; set; }

        public string DeviceID { get; set; }

        public string DeviceToken { get; set; }

        public int Platform { get; set; }

        public string ExternalLoginByPassKey { get; set; }
    }
}
