using System.Collections.Generic;
using System.Linq;

namespace DalneDor.Models
{
    /// <summary>
    /// The ticket counts offered on the map page: 1 to 10.
    /// </summary>
    public class TikcetList
    {
        public List<Tickets> Tickets { get; } = Enumerable.Range(1, 10).Select(i => new Tickets { Ticket = i }).ToList();
    }
}
