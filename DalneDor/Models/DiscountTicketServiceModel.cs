namespace DalneDor.Models
{
    /// <summary>
    /// One row of the discount list JSON: an HTML Description with the offer in span elements,
    /// an Image URL and a URL that holds the event id.
    /// </summary>
    public class DiscountTicketServiceModel
    {
        public string Description { get; set; }

        public string Image { get; set; }

        public string URL { get; set; }
    }
}
