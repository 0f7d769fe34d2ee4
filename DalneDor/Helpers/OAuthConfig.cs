using DalneDor.Services;

namespace DalneDor.Helpers
{
    /// <summary>
    /// The user of the last social sign-in; null until one completes, and cleared on log-out.
    /// </summary>
    public static class OAuthConfig
    {
        public static ExternalRegistrationService User { get; set; }
    }
}
