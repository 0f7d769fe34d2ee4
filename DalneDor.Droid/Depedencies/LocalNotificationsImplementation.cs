/*
 * Posts notifications now or at a set time through Android's NotificationManager and AlarmManager.
 * The immediate Show builds the notification and posts it at once. The timed Show XML-serializes
 * the title, body and id into a broadcast intent and sets a wake-up alarm. Cancel rebuilds a
 * matching broadcast PendingIntent to drop the alarm, then clears the tray entry. The class holds
 * no state of its own: the system services are fetched on each call.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Android.App;
using Android.Content;
using Android.Support.V4.App;

[assembly: Xamarin.Forms.Dependency(typeof(DalneDor.Droid.Depedencies.LocalNotificationsImplementation))]
namespace DalneDor.Droid.Depedencies
{
    /// <summary>
    /// Local notifications on the app's channel. A timed one is an alarm whose broadcast reaches
    /// ScheduledAlarmHandler, which shows it then; a tap opens MainActivity with the action
    /// "LocalNotifierIntent". The id is both the notification id and the alarm's request code.
    /// </summary>
    public class LocalNotificationsImplementation : ILocalNotifications
    {
        public void Show(string title, string body, int id = 0)
        {
            var context = Application.Context;
            var intent = new Intent(context, typeof(MainActivity)).SetAction("LocalNotifierIntent");
            intent.AddFlags(ActivityFlags.ClearTop);
            // A request code of id keeps the tap intents of different notifications apart, and
            // UpdateCurrent reuses an existing intent that has the same code.
            var pendingIntent = PendingIntent.GetActivity(context, id, intent, PendingIntentFlags.UpdateCurrent);
            var builder = new NotificationCompat.Builder(context, MainActivity.CHANNEL_ID)
                       .SetSmallIcon(Resource.Drawable.logo)
                       .SetContentTitle(title)
                       .SetContentText(body)
                       .SetStyle(new NotificationCompat.BigTextStyle().BigText(body))
                       .SetContentIntent(pendingIntent)
                       .SetAutoCancel(true);
            var notificationManager = (NotificationManager)context.GetSystemService(Context.NotificationService);
            // Posting with an id that is already shown replaces that notification, so calls that
            // leave id at 0 overwrite each other.
            notificationManager.Notify(id, builder.Build());
        }

        public void Show(string title, string body, int id, DateTime notifyTime)
        {
            var intent = new Intent(Application.Context, typeof(ScheduledAlarmHandler));
            intent.PutExtra("LocalNotification", SerializeNotification(new LocalNotification { Title = title, Body = body, Id = id }));
            var pendingIntent = PendingIntent.GetBroadcast(Application.Context, id, intent, PendingIntentFlags.CancelCurrent);
            // The DateTimeOffset takes its offset from notifyTime.Kind: Utc gives offset zero, and
            // Local or Unspecified gives the device's zone. For example, 1970-01-01 00:00:01 UTC
            // gives 1000 ms.
            AlarmManager.Set(AlarmType.RtcWakeup, new DateTimeOffset(notifyTime).ToUnixTimeMilliseconds(), pendingIntent);
        }

        /// <summary>
        /// Cancels the alarm, if still pending, and removes the notification from the tray.
        /// </summary>
        public void Cancel(int id)
        {
            var intent = new Intent(Application.Context, typeof(ScheduledAlarmHandler));
            // The PendingIntent matches the scheduled one by component and request code, with
            // extras ignored, so no payload is needed to cancel it.
            AlarmManager.Cancel(PendingIntent.GetBroadcast(Application.Context, id, intent, PendingIntentFlags.CancelCurrent));
            var notificationManager = (NotificationManager)Application.Context.GetSystemService(Context.NotificationService);
            notificationManager.Cancel(id);
        }

        AlarmManager AlarmManager => (AlarmManager)Application.Context.GetSystemService(Context.AlarmService);

        private string SerializeNotification(LocalNotification notification)
        {
            var formatter = new XmlSerializer(typeof(LocalNotification));
            using (var writer = new StringWriter())
            {
                formatter.Serialize(writer, notification);
                return writer.ToString();
            }
        }
    }
}
