/*
 * Turns incoming Firebase data messages into local Android notifications. HandleIntent copies
 * every intent extra into a RemoteMessage and hands it to OnMessageReceived. That method records
 * the key=value pairs in shared preferences and checks a fixed series of keys in order. For the
 * first key with a non-empty value, it splits the value on '?' into fields and calls
 * CreateNotification. CreateNotification puts type-specific extras on an intent for MainActivity,
 * wraps it in a one-shot PendingIntent and posts the notification. Exceptions are logged through
 * LogManager.Savelog and not rethrown.
 */
using System;
using System.Text;
using Android.App;
using Android.Content;
using Android.Media;
using Android.Support.V4.App;
using Firebase.Messaging;
using DalneDor;
using DalneDor.Common;

namespace DalneDor.Droid.Depedencies
{
    // Not exported: only Firebase, inside the app, starts it, so another app's extras never reach HandleIntent.
    [Service(Exported = false)]
    [IntentFilter(new [] { "com.google.firebase.MESSAGING_EVENT" })]
    public class MyFirebaseMessagingService : FirebaseMessagingService
    {
        private const string TAG = "MyFirebaseMessagingService";
        internal static readonly string CHANNEL_ID = Application.Context.PackageName;
        internal static readonly int      NOTIFICATION_ID = 100;
        private const string NOTIFICATION_ACTION = "ReceiverValue";
        #region - Change FCM -> HandleIntent & Oreo notification -
        public override void OnMessageReceived(RemoteMessage message)
        {
            try
            {
                // The data maps keys to string values; when the message comes through
                // HandleIntent, these are the raw intent extras.
                var msg = message.Data;
                StringBuilder sb = new StringBuilder();
                if (msg != null)
                {
                    foreach (var key in msg.Keys)
                        sb.AppendLine($"{key}={msg[key]}");
                }

                // Only the latest message is kept, under "last_msg" in the private preferences
                // named after the package; Commit writes synchronously, and each message
                // overwrites the previous one.
                var preferences = GetSharedPreferences(PackageName, FileCreationMode.Private);
                var editor = preferences.Edit();
                editor.PutString("last_msg", sb.ToString());
                editor.Commit();
                // Each branch that posts a notification returns, so a message carrying several of
                // these keys shows only the first non-empty one; "NewUser" takes precedence, and
                // its value is shown whole as the text under the title "Promo Code".
                if (msg.ContainsKey("NewUser"))
                {
                    var NotificationvalueData = msg["NewUser"];
                    if (!string.IsNullOrEmpty(NotificationvalueData))
                    {
                        CreateNotification("Promo Code", NotificationvalueData, notificationType: NotificationType.PromoCode);
                        return;
                    }
                }
                if (msg.ContainsKey("NotificationTitle"))
                {
                    var NotificationvalueData = msg["NotificationTitle"];
                    if (!string.IsNullOrEmpty(NotificationvalueData))
                    {
                        // The fields are title?message?bunch id; for example "Sale?20% off?7"
                        // gives the title "Sale", the text "20% off" and the bunch id "7".
                        var val = NotificationvalueData.Split('?');
                        App.TypeOfNotification = (int)NotificationType.Discount;
                        CreateNotification(val[0], val[1], notificationType: NotificationType.Discount, notificationBunchid: val[2]);
                        return;
                    }
                }
                if (msg.ContainsKey("windowServiceNotification"))
                {
                    var NotificationvalueData = msg["windowServiceNotification"];
                    if (!string.IsNullOrEmpty(NotificationvalueData))
                    {
                        // The fields are title?message?event id?ticket count?…?bunch id; the field
                        // at index 4 is not read, and searchBY is passed as empty.
                        var val = NotificationvalueData.Split('?');
                        App.TypeOfNotification = (int)NotificationType.OneDayNotification;
                        CreateNotification(val[0], val[1], EventID: val[2], noofTicket: val[3], notificationType: NotificationType.OneDayNotification, searchBY: "", notificationBunchid: val[5]);
                        return;
                    }
                }
                if (msg.ContainsKey("EventListingNotification"))
                {
                    var NotificationvalueData = msg["EventListingNotification"];
                    if (!string.IsNullOrEmpty(NotificationvalueData))
                    {
                        // The index order differs from the argument order: index 2 is the event
                        // name, 3 the id, 4 the search value and 5 the bunch id.
                        var val = NotificationvalueData.Split('?');
                        App.TypeOfNotification = (int)NotificationType.Chat;
                        CreateNotification(val[0], val[1],notificationType: NotificationType.Chat,id: val[3],searchBY: val[4],eventName: val[2], notificationBunchid: val[5]);
                        return;
                    }
                }
                if (msg.ContainsKey("FreeTicketNotification"))
                {
                    var NotificationvalueData = msg["FreeTicketNotification"];
                    if (!string.IsNullOrEmpty(NotificationvalueData))
                    {
                        // This is the last branch, so it needs no return.
                        var val = NotificationvalueData.Split('?');
                        App.TypeOfNotification = (int)NotificationType.FreeTicket;
                        CreateNotification(val[0], val[1], notificationType: NotificationType.FreeTicket, notificationBunchid: val[2]);
                    }
                }
            }
            catch (Exception ex)
            {
                // The stack trace and message are saved, and nothing is rethrown, so a malformed
                // payload just produces no notification.
                LogManager.Savelog(ex.StackTrace, ex.Message);
            }
        }
        #region - Create Notification -
        // Sets only the extras that belong to the given type. notificationType travels as the
        // enum's integer written as a string, so the receiver must parse it back to compare.
        void CreateNotification(string title, string desc, string EventID = "", string noofTicket = "0", NotificationType notificationType = NotificationType.PromoCode, string searchBY = "",string id = "",string eventName = "", string notificationBunchid = "")
        {
            //Set Notification
            NotificationManager notificationManager = GetSystemService(NotificationService) as NotificationManager;
            var intent = new Intent(this, typeof(MainActivity));

            if (notificationType == NotificationType.OneDayNotification)
            {
                intent.PutExtra("notificationType", ((int)NotificationType.OneDayNotification).ToString());
                intent.PutExtra("EventId", EventID);
                intent.PutExtra("NoOfTicket", noofTicket);
                intent.PutExtra("notificationTitle", title);
                intent.PutExtra("notificationMessage", desc);
                intent.PutExtra("PushNotificationBunchId", notificationBunchid);
            }
            else if (notificationType == NotificationType.Discount)
            {
                intent.PutExtra("notificationType", ((int)NotificationType.Discount).ToString());
                intent.PutExtra("notificationTitle", title);
                intent.PutExtra("notificationMessage", desc);
                intent.PutExtra("PushNotificationBunchId", notificationBunchid);

            }
            else if(notificationType == NotificationType.PromoCode)
            {
                intent.PutExtra("notificationType", ((int)NotificationType.PromoCode).ToString());
                intent.PutExtra("notificationTitle", title);
                intent.PutExtra("notificationMessage", desc);
            }
            else if (notificationType == NotificationType.Chat)
            {
                intent.PutExtra("notificationType", ((int)NotificationType.Chat).ToString());
                intent.PutExtra("EventName", eventName);
                intent.PutExtra("Id", id);
                intent.PutExtra("SearchBY", searchBY);
                intent.PutExtra("PushNotificationBunchId", notificationBunchid);
            }
            else if (notificationType == NotificationType.FreeTicket)
            {
                intent.PutExtra("notificationType", ((int)NotificationType.FreeTicket).ToString());
                intent.PutExtra("PushNotificationBunchId", notificationBunchid);
            }

            // With ClearTop, if MainActivity is already in the task, the activities above it are
            // cleared and it receives this intent.
            intent.AddFlags(ActivityFlags.ClearTop);
            // The random request code keeps pending intents apart; two notifications drawing the
            // same code could get back the earlier PendingIntent with its old extras.
            var pendingIntent = PendingIntent.GetActivity(this, GenerateRandomNo(), intent, PendingIntentFlags.OneShot);

            // Builds on MainActivity.CHANNEL_ID, which must name a channel that exists on Android
            // 8 and later, or the notification is not shown there.
            var notificationBuilder = new NotificationCompat.Builder(this, MainActivity.CHANNEL_ID)
                       .SetSmallIcon(Resource.Drawable.logo)
                       .SetTicker(title)
                       .SetContentTitle(title)
                       .SetContentText(desc)
                       .SetStyle(new NotificationCompat.BigTextStyle().BigText(desc))
                       .SetDefaults((int)NotificationDefaults.Sound)
                       .SetContentIntent(pendingIntent)
                       .SetSound(RingtoneManager.GetDefaultUri(RingtoneType.Notification))
                       .SetAutoCancel(true);

            //Build and send the notification
            notificationManager.Notify(GenerateRandomNo(), notificationBuilder.Build());
        }
        #endregion
        #region - App in Foreground -
        // Returns true only if some running process is named after this package and has foreground
        // importance; a null process list or any exception gives false.
        public bool AppInForeground()
        {
            try
            {
                var runningProcesses = new System.Collections.ArrayList();

                var context = Android.App.Application.Context;
                var activityManager = (ActivityManager)context.GetSystemService(ActivityService);
                var runningAppProcesses = activityManager.RunningAppProcesses;
                if (runningAppProcesses == null)
                    return false;
                var packageName = context.PackageName;
                foreach (ActivityManager.RunningAppProcessInfo process in runningAppProcesses)
                {
                    if (process.Importance == Importance.Foreground && process.ProcessName == packageName)
                    {
                        return true;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                LogManager.Savelog(ex.StackTrace, ex.Message);
                return false;
            }
        }
        #endregion
        #region - Generate Random No -
        public int GenerateRandomNo()
        {
            // Random.Next excludes its upper bound, so the results run from 1000 to 9998.
            int _min = 1000;
            int _max = 9999;
            Random _rdm = new Random();
            return _rdm.Next(_min, _max);
        }
        #endregion
        // Treats any intent with extras as a data message. Every extra is turned into a string
        // with ToString and added as data, and the base handling is bypassed. With no extras, or
        // if the copy throws, the base class handles the intent instead.
        public override void HandleIntent(Intent intent)
        {
            try
            {
                if (intent.Extras != null)
                {
                    // TAG serves only as the builder's destination string; OnMessageReceived reads
                    // just the data.
                    var builder = new RemoteMessage.Builder(TAG);
                    foreach (string key in intent.Extras.KeySet())
                    {
                        builder.AddData(key, intent.Extras.Get(key).ToString());
                    }
                    // Runs on the same thread, so the notification is posted before HandleIntent
                    // returns.
                    this.OnMessageReceived(builder.Build());
                }
                else
                {
                    base.HandleIntent(intent);
                }
            }
            catch (System.Exception)
            {
                base.HandleIntent(intent);
            }
        }
        #endregion
    }
}
