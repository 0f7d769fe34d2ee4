/*
 * Opens the app's store listing from the application context and is registered for Xamarin.Forms
 * dependency lookup as IAppReview. It first tries the market: scheme. If starting that activity
 * throws a Java exception, the failure is logged and the same listing opens as a web URL instead.
 */
using Android.Content;
using DalneDor.Common;
using DalneDor.DependencyInjection;
using System;

[assembly: Xamarin.Forms.Dependency(typeof(DalneDor.Droid.AppReviewService))]
namespace DalneDor.Droid
{
   public class AppReviewService : IAppReview
    {
        public void OpenAppStore()
        {
            var context = Android.App.Application.Context;

            try
            {               
                var uri = Android.Net.Uri.Parse("market://details?id=" + context.PackageName);
                var intent = new Intent(Intent.ActionView, uri);
                // NewTask is needed because the activity is started from the application context
                // rather than from an activity.
                intent.AddFlags(ActivityFlags.NewTask);
                intent.AddFlags(ActivityFlags.NoHistory | ActivityFlags.NewDocument | ActivityFlags.MultipleTask);
                context.StartActivity(intent);
            }
            catch (Java.Lang.Exception ex)
            {
                LogManager.Savelog(ex.StackTrace, ex.Message);
                context.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse("http://play.google.com/store/apps/details?id=" + context.PackageName)).AddFlags(ActivityFlags.NewTask));
            }
        }
    }
}
