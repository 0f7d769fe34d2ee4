/*
 * Two identical shapes, UserNotifications and UserNotification, each pairing a notification id
 * with a notified flag.
 */
namespace DalneDor.Services
{
    public class UserNotifications
    {
        public int NotificationId { get; set; }
        public bool IsNotified { get; set; }
    }

    public class UserNotification
    {
        public int NotificationId { get; set; }

        public bool IsNotified { get; set; }
    }


}
