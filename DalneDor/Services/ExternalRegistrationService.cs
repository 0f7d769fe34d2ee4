/*
 * Extends RegistrationService with an external login's provider name, provider key and user name.
 */
namespace DalneDor.Services
{
    public class ExternalRegistrationService : RegistrationService
    {

        public string ProviderKey { get; set; }

        public string LoginProvider { get; set; }

        public string UserName { get; set; }

    }
}
