namespace DalneDor.Models.Services
{
    /// <summary>
    /// Request body of api/Notification/TrackingOtherNotification for a pushed notification bunch;
    /// TrackingStatus takes the TrackingStatus values.
    /// </summary>
    public class TrackingOtherNotification
    {
        public int TrackingStatus { get; set; }

        public string DeviceId { get; set; }

        public int NotificaionBunchId { get; set; }
    }
}
