/*
 * Three flags: discount tickets, free tickets, and whether to show price bubbles on the map.
 */
namespace DalneDor.Services
{
    public class NotificationResponse
    {
        public bool DiscountTickets { get; set; }

        public bool FreeTickets { get; set; }

        public bool ShowPriceBubbleOnMap { get; set; }

    }
}
