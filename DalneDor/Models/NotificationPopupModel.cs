using DalneDor.Common;

namespace DalneDor.Models
{
    /// <summary>
    /// The notice shown by NotificationPopupPage; App.NotificationPopupModel holds the pending one.
    /// </summary>
    public class NotificationPopupModel
    {
        public NotificationType NotificationType { get; set; }

        public string NotificationTitle { get; set; }

        public string NotificationMessage { get; set; }
    }
}
