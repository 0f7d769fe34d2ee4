/*
 * Holds shared string literals: Firebase messaging intent actions, keys for device data and
 * notification payloads, navigation parameter names and a promo code. Keeping them in one place
 * lets senders and readers of the same payload agree on spelling.
 */
namespace DalneDor.Helpers
{
    public class ConstantValue
    {
        /// <summary>
        /// Firebase Cloud Messaging intent action names, used to filter incoming messaging and
        /// instance-id broadcasts on Android.
        /// </summary>
        public const string GoogleFirebaseMessagingEventKey = "com.google.firebase.MESSAGING_EVENT";
        public const string GoogleFirebaseInstanceIdEventKey = "com.google.firebase.INSTANCE_ID_EVENT";
        public const string TokenKey = "TokenKey";
        public const string DeviceTypeKey = "DeviceType";
        public const string NewUserKey = "NewUser";
        public const string NotificationTitleKey = "NotificationTitle";

        /// <summary>
        /// Values that notification type fields can carry, distinguishing the kinds of notification
        /// handled.
        /// </summary>
        public const string WindowServiceNotificationKey = "windowServiceNotification";
        public const string EventListingNotificationKey = "EventListingNotification";
        public const string FreeTicketNotificationKey = "FreeTicketNotification";
        public const string NotificationTypeKey = "notificationType";
        public const string PushNotificationBunchId = "PushNotificationBunchId";

        /// <summary>
        /// Parameter names; spelling and case must match exactly wherever the same keys are read
        /// back.
        /// </summary>
        public const string EventId = "EventId";
        public const string NoOfTicket = "NoOfTicket";
        public const string NotificationTitle = "notificationTitle";
        public const string NotificationMessage = "notificationMessage";
        public const string SearchBY = "SearchBY";
        public const string EventName = "EventName";
        public const string Id = "Id";

        public const string PromoCodeText = "Promo Code";
        public const string Event_TypeKey = "Event_type";
        public const string Recieve_NotificationKey = "Recieve_Notification";

        /// <summary>
        /// Keys of an Apple push payload: the "aps" dictionary holds "alert", which holds "body"
        /// and "title".
        /// </summary>
        public const string ApsKey = "aps";
        public const string AlertKey = "alert";
        public const string BodyKey = "body";
        public const string TitleKey = "title";

        public const string CustomEvent = "CustomEvent";
        public const string Thanks25 = "THANKS25";


    }
}
