using FirebaseCloudMessaging.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

/// <summary>
/// This class provides methods for various firebase cloud messaging functions.
/// </summary>
namespace FirebaseCloudMessaging.Services
{
    public class FCMClient : IDisposable
    {
        /// <summary>
        /// Firebase Cloud Messaging Api Address
        /// </summary>
        public static string apiUrl = Environment.GetEnvironmentVariable("FCM_API_URL") ?? "https://fcm.googleapis.com/fcm/send";

        /// <summary>
        /// Firebase Cloud Messaging Instance Id Api Address
        /// </summary>
        public static string iidApiUrl = Environment.GetEnvironmentVariable("FCM_IID_API_URL") ?? "https://iid.googleapis.com/iid/v1";

        /// <summary>
        /// API Key for authorization.
        /// </summary>
        private string ApiKey { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="apiKey">Firebase Server Key</param>
        public FCMClient(string apiKey)
        {
            ApiKey = apiKey;
        }

        /// <summary>
        /// Utility method for authorization via server key.
        /// </summary>
        /// <param name="client"></param>
        private void SetAuthorizationHeader(HttpClient client)
        {
            // The header value is sent as "key =<server key>", a single token with no leading
            // scheme word; every request built here relies on this exact form.
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("key", "=" + ApiKey);
        }

        /// <summary>
        /// Get token info that has been sent by this particular client.
        /// </summary>
        /// <param name="deviceToken">The device token.</param>
        /// <param name="showDetails">If this parameter set true, returns device details even the token does not exist.</param>
        /// <returns></returns>
        public async Task<HttpResponseMessage> GetDeviceInfo(string deviceToken, bool showDetails = true)
        {
            // Each call creates and disposes its own HttpClient, so no connection or header state
            // is shared between calls or held by this class.
            using (var client = new HttpClient())
            {
                SetAuthorizationHeader(client);
                // The bool is formatted by interpolation, so the query carries "True" or "False"
                // with a capital letter.
                return await client.GetAsync($"{iidApiUrl}/info/{deviceToken}?details={showDetails}");
            }
        }

        /// <summary>
        /// Subscribe a device to topic
        /// </summary>
        /// <param name="deviceToken">The device token.</param>
        /// <param name="topic">The name of the topic.</param>
        /// <returns></returns>
        public async Task<HttpResponseMessage> SubscribeToTopic(string deviceToken, string topic)
        {
            using (var client = new HttpClient())
            {
                SetAuthorizationHeader(client);
                
                // Token and topic are placed into the path unescaped; a value containing '/', '?'
                // or '#' changes the request target.
                return await client.PostAsync($"{iidApiUrl}/{deviceToken}/rel/topics/{topic}", content: null);
            }
        }

        /// <summary>
        /// Unsubscribe a device from topic
        /// </summary>
        /// <param name="deviceToken">The device token.</param>
        /// <param name="topic">The name of the topic.</param>
        /// <returns></returns>
        public async Task<HttpResponseMessage> UnsubscribeFromTopic(string deviceToken, string topic)
        {
            using (var client = new HttpClient())
            {
                SetAuthorizationHeader(client);

                return await client.DeleteAsync($"{iidApiUrl}/{deviceToken}/rel/topics/{topic}");
            }
        }

        /// <summary>
        /// Sends a message to topics.
        /// </summary>
        /// <param name="topics">The list of topics that will get the message.</param>
        /// <param name="notification">The notification that will be sent.</param>
        /// <returns></returns>
        public async Task<HttpResponseMessage> SendMessageToTopics(string topics, FCMNotification notification)
        {
            // Only condition and notification are set, so the serialized body also carries "to"
            // and "registration_ids" as null.
            FCMMessage message = new FCMMessage()
            {
                condition = topics,
                notification = notification
            };

            using (var client = new HttpClient())
            {
                SetAuthorizationHeader(client);
                // The body is built from the message's public properties, so their lowercase names
                // become the JSON field names.
                var content = new StringContent(JsonConvert.SerializeObject(message), Encoding.UTF8, "application/json");
                return await client.PostAsync(apiUrl, content);
            }
        }

        /// <summary>
        /// Sends a message to devices.
        /// </summary>
        /// <param name="deviceTokens">The device list that will be get the message.</param>
        /// <param name="notification">The notification that will be sent.</param>
        /// <returns></returns>
        public async Task<HttpResponseMessage> SendMessageToDevices(List<string> deviceTokens, FCMNotification notification)
        {
            // Here condition and "to" stay null; an empty token list is still posted as an empty
            // array.
            FCMMessage message = new FCMMessage()
            {
                registration_ids = deviceTokens,
                notification = notification
            };

            using (HttpClient client = new HttpClient())
            {
                SetAuthorizationHeader(client);
                var content = new StringContent(JsonConvert.SerializeObject(message), Encoding.UTF8, "application/json");
                return await client.PostAsync(apiUrl, content);
            }
        }

        /// <summary>
        /// Dispose all resources that has been used by client.
        /// </summary>
        public void Dispose()
        {
            // No resources are held between calls, so disposal only suppresses finalization.
            GC.SuppressFinalize(this);
        }
    }
}
