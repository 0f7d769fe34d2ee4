/*
 * Data for a best-price guarantee claim: the device, the event's name, venue, date and time, seat
 * section and row, quantity, a competitor's name and price, a system date and a gift card status.
 */
using System;

namespace DalneDor.Services
{
    public class BestPriceGaurnteeService
    {
        public string DeviceId { get; set; }
        public string EventName { get; set; }
        public string EventVenue { get; set; }
        public DateTime EventDate { get; set; }
        public TimeSpan EventTime { get; set; }
        public string EventSection { get; set; }
        public string EventRow { get; set; }
        public int Quantity { get; set; }
        public string CompetitorsName { get; set; }
        /// <summary>
        /// The competitor's price is kept as text, not as a number.
        /// </summary>
        public string CompetitorsPrice { get; set; }
        public DateTime SystemDate { get; set; }
        public string GiftCardStattus { get; set; }
    }
}
