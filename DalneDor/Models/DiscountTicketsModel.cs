namespace DalneDor.Models
{
    /// <summary>
    /// One discount offer of DiscountTicketsPage, cut from the span texts of a discount-list row.
    /// </summary>
    public class DiscountTicketsModel
    {
        public string EventId { get; set; }

        public string EventName { get; set; }

        public string EventDate { get; set; }

        public string EventTime { get; set; }

        public string VenueName { get; set; }

        public string FaceValue { get; set; }

        public string OurPrice { get; set; }

        public string Discount { get; set; }

        public string ImageUrl { get; set; }
    }
}
