namespace DalneDor.Models
{
    /// <summary>
    /// A ticket count the map page can ask for.
    /// </summary>
    public class Tickets
    {
        public int Ticket { get; set; }
    }
}
