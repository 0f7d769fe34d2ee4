/*
 * The two tracking states of a notification, opened and converted, numbered from 1.
 */
namespace DalneDor.Models.Services
{
    public enum TrackingStatus
    {
        NotificationOpened = 1,
        NotificationConverted = 2
    }
}
