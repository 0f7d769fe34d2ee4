using System.Collections.Generic;
using System.Linq;

namespace FirebaseCloudMessaging.Helpers
{
    public class TopicList : List<string>
    {
        /// <summary>
        /// Firebase requires a topic condition for sending a message to multi topics.
        /// </summary>
        /// <returns></returns>
        public string FormatToCondition()
        {
            // Each topic is wrapped in single quotes without escaping, e.g. "news" becomes 'news'
            // in topics.
            IEnumerable<string> topicList = this.Select(x => x = $"'{x}' in topics");
            // An empty list yields an empty string.
            return string.Join(" || ", topicList);
        }
    }
}
