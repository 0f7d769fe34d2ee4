/*
 * Sends analytics events to Firebase and is exposed through the Xamarin.Forms dependency service
 * as IFirebaseEvents. Every call logs the same view_item_list event, with the caller's name and id
 * carried as its item_name and item_id parameters. Any exception is logged locally and not
 * rethrown.
 */
using Firebase.Analytics;
using DalneDor.Common;
using DalneDor.DependencyInjection;
using System;

[assembly: Xamarin.Forms.Dependency(typeof(DalneDor.Droid.FirebaseEvents))]
namespace DalneDor.Droid
{
    public class FirebaseEvents : IFirebaseEvents
    {
        public void WriteEvents(string eventsName, string eventId)
        {
            try
            {
                FirebaseAnalytics firebaseAnalytics = FirebaseAnalytics.GetInstance(Android.App.Application.Context);
                Android.OS.Bundle bundle = new Android.OS.Bundle();
                bundle.PutString("item_id", eventId);
                bundle.PutString("item_name", eventsName);
                firebaseAnalytics.LogEvent("view_item_list", bundle);
            }
            catch (Exception ex)
            {
                LogManager.Savelog(ex.StackTrace, ex.Message);
            }
        }
    }
}
