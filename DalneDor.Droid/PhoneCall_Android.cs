/*
 * Turns a phone number into a tel: URI and starts the system call activity from the application
 * context, logging any failure instead of throwing.
 */
using Android.Content;
using Android.Net;
using DalneDor.Common;
using System;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(DalneDor.Droid.PhoneCall_Android))]
namespace DalneDor.Droid
{
    public class PhoneCall_Android : IPhoneCall
    {
        /// <summary>
        /// Uses ACTION_CALL, which dials immediately and needs the CallPhone permission; without it
        /// the exception is only logged.
        /// </summary>
        public void MakeACall(string phoneNumber)
        {
            try
            {
                // The number is inserted as given, so an input of 5550100 becomes tel:5550100.
                Android.Net.Uri number = Android.Net.Uri.Parse(string.Format("tel:{0}", phoneNumber));
                Intent intent = new Intent(Intent.ActionCall, number);
                // Needed because the application context has no task of its own to start the
                // activity in.
                intent.AddFlags(ActivityFlags.NewTask);
                Android.App.Application.Context.StartActivity(intent);
            }
            catch (Exception ex)
            {
                LogManager.Savelog(ex.StackTrace, ex.Message);
            }
        }

     

        public void SetLocation()
        {
           

        }
    }
}
