/*
 * Numbers the kinds of notification the app handles; the aliases at the end reuse existing values
 * instead of adding new ones.
 */
namespace DalneDor.Common
{
    public enum NotificationType
    {
        NewUser=1,
        VenueMap =2,
        AppUpdateNotification = 3,
        LocalNotification = 4,
        EventListing = 5,
        FreeTicket = 6,
        Thanks25=7,
        // Names the Android head sends and reads for the same values.
        PromoCode = NewUser, EventFavoratie = NewUser,
        OneDayNotification = VenueMap, FavoritedEventResultAlert = VenueMap,
        Discount = AppUpdateNotification, CouldYouSponsor = AppUpdateNotification,
        Chat = EventListing, PushAlert = EventListing,
        FreeTicketConcierge = FreeTicket
    }
}
