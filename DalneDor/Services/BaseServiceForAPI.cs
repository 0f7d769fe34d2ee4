/*
 * Builds an HttpClient on ModernHttpClient's native message handler with default headers for JSON
 * and bearer authorization, so each request sent through that client carries them.
 */
using System.Net.Http;

namespace DalneDor.Services
{
    public class BaseServiceForAPI
    {


        /// <summary>
        /// Returns a new client on each call, which the caller owns and disposes. The bearer value
        /// is read from TicketAppResource when the client is built, so a client made earlier keeps
        /// the old token.
        /// </summary>
        public HttpClient GetClientService()
        {
            var client = new HttpClient(new ModernHttpClient.NativeMessageHandler());
            // The default Accept header is cleared first, so JSON is the one type asked for.
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
            client.DefaultRequestHeaders.Add("ContentType", "application/json");
            client.DefaultRequestHeaders.Add("Authorization", "Bearer " + TicketAppResource.Authorization);
            client.DefaultRequestHeaders.Add("x-listing-context", "website-config-id=YOUR_WEBSITE_CONFIG_ID");

            return client;


        }
    }
}
