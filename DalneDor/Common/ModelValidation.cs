/*
 * Holds fixed user-facing messages for required fields on an event listing form, shared as
 * compile-time constants so every screen shows the same wording.
 */
namespace DalneDor.Common
{
    public class ModelValidation
    {
        public const string EventNameMessage = "Event name is required";
        public const string VenueNameMessage = "Venue name is required";
        public const string SectionMessage = "Section name is required";
        public const string RowMessage = "Row name is required";
        public const string QuantityMessage = "Quantity  is required";
        public const string CompetitorsNameMessage = "Competitors name  is required";
        public const string CompetitorsPriceMessage = "Competitors price  is required";
    }
}
