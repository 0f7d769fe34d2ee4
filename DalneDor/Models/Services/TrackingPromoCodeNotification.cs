namespace DalneDor.Models.Services
{
    /// <summary>
    /// Request body of api/Notification/TrackingPromoCodeNotification; TrackingStatus takes the
    /// TrackingStatus values.
    /// </summary>
    public class TrackingPromoCodeNotification
    {
        public int TrackingStatus { get; set; }

        public string DeviceId { get; set; }
    }
}
