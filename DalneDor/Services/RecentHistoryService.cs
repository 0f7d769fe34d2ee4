/*
 * Pairs a device id with a sequence of recent searches, each an event name and a search date.
 */
using System.Collections.Generic;

namespace DalneDor.Services
{
    public class RecentHistoryService
    {
        public IEnumerable<RecentlySearchModel> History { get; set; }

        public string DeviceId { get; set; }

    }
}
