// Stand-in for Plugin.Share: records each message that would be shared (Shared) and writes it to the console.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.Share.Abstractions;

namespace Plugin.Share.Abstractions
{
    public class ShareMessage
    {
        public string Title { get; set; }
        public string Text { get; set; }
        public string Url { get; set; }
    }
}

namespace Plugin.Share
{
    public class ShareImplementation
    {
        /// <summary>
        /// Returns true without showing Plugin.Share's platform share sheet.
        /// </summary>
        public Task<bool> Share(ShareMessage message)
        {
            lock (CrossShare.Shared)
                CrossShare.Shared.Add(message);
            Console.WriteLine($"[share] {message.Title}: {message.Text} {message.Url}");
            return Task.FromResult(true);
        }
    }

    public static class CrossShare
    {
        public static readonly List<ShareMessage> Shared = new List<ShareMessage>();

        public static ShareImplementation Current { get; } = new ShareImplementation();
    }
}
