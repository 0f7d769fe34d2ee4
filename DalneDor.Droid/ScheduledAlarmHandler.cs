/*
 * Receives scheduled local-notification broadcasts and shows them. The intent's LocalNotification
 * extra holds an XML-serialized LocalNotification. OnReceive deserializes it and passes its title,
 * body and id to LocalNotificationsImplementation.Show, using the overload that takes no time.
 */
using Android.App;
using Android.Content;
using System.IO;
using System.Xml.Serialization;

namespace DalneDor.Droid
{
    [BroadcastReceiver(Enabled = true, Label = "Local Notifications for Best Guarantee")]
    public class ScheduledAlarmHandler : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            var extra = intent.GetStringExtra("LocalNotification");
            var notification = DeserializeNotification(extra);

            var localNotificationsImplementation = new Depedencies.LocalNotificationsImplementation();
            localNotificationsImplementation.Show(notification.Title, notification.Body, notification.Id);
        }
        /// <summary>
        /// The string must be XML matching the LocalNotification type. A missing or malformed extra
        /// makes this call throw inside OnReceive.
        /// </summary>
        private Depedencies.LocalNotification DeserializeNotification(string notificationString)
        {
            var formatter = new XmlSerializer(typeof(Depedencies.LocalNotification));
            using (TextReader reader = new StringReader(notificationString))
            {
                return (Depedencies.LocalNotification)formatter.Deserialize(reader);
            }
        }
    }
}
