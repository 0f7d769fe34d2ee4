/*
 * One recent search: the event name and when it was searched.
 */
using System;

namespace DalneDor.Services
{
    public class RecentlySearchModel
    {
        public string EventName { get; set; }

        public DateTime SearchDate { get; set; }

    }
}
