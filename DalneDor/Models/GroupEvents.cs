using System.Collections.Generic;
using MvvmHelpers;

namespace DalneDor.Models
{
    /// <summary>
    /// One group of the home page's event list ("Local Events", "National Events"), holding its events.
    /// </summary>
    public class GroupEvents : ObservableRangeCollection<Events>
    {
        public GroupEvents(string groupName)
        {
            GroupName = groupName;
        }

        public string GroupName { get; }

        public IEnumerable<Events> Events => this;
    }
}
