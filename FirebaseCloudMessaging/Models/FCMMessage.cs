using System.Collections.Generic;

namespace FirebaseCloudMessaging.Models
{
    /// <summary>
    /// A container class that represents a message will be sent by fcm client.
    /// </summary>
    public class FCMMessage
    {
        /// <summary>
        /// Unique device token for sending message to a specific token.
        /// </summary>
        public string to { get; set; }

        /// <summary>
        /// Message notification container
        /// </summary>
        public FCMNotification notification { get; set; }

        /// <summary>
        /// Topic condition for sending message to topics according to this condition
        /// </summary>
        public string condition { get; set; }

        /// <summary>
        /// Token list of that whom will be get the message.
        /// </summary>
        public List<string> registration_ids { get; set; }
    }
}
