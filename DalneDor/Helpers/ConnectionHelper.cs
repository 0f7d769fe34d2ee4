using System;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace DalneDor.Helpers
{
    public static class ConnectionHelper
    {
        /// <summary>
        /// Asks the app's server whether this version is current. The answer is
        /// { "Status": "Success"|"Informative"|"ServerError", "Message": ... }; a failed call throws,
        /// so the caller's catch sees it rather than a forced upgrade.
        /// </summary>
        public static async Task<ConnectionStatus> CheckVersion(string currentVersion)
        {
            using (var client = new HttpClient())
            {
                var url = string.Format("{0}api/AppVersion/CheckVersion?currentVersion={1}&platform=Android", TicketAppResource.ServiceURL, Uri.EscapeDataString(currentVersion));
                var json = JObject.Parse(await client.GetStringAsync(url));
                return json["Status"].ToObject<ConnectionStatus>();
            }
        }
    }
}
