namespace FirebaseCloudMessaging.Models
{
    /// <summary>
    /// A container class that represents the notification part of a message sent by fcm client.
    /// </summary>
    public class FCMNotification
    {
        /// <summary>
        /// The notification's title.
        /// </summary>
        public string title { get; set; }

        /// <summary>
        /// The notification's body text.
        /// </summary>
        public string body { get; set; }

        /// <summary>
        /// The sound to play when the device receives the notification.
        /// </summary>
        public string sound { get; set; }

        /// <summary>
        /// The notification's icon.
        /// </summary>
        public string icon { get; set; }

        /// <summary>
        /// The action associated with a user click on the notification.
        /// </summary>
        public string click_action { get; set; }
    }
}
