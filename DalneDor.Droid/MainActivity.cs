using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Views;
using Android.Webkit;
using CarouselView.FormsPlugin.Android;
using Firebase.Analytics;
using Plugin.Permissions;
using Rg.Plugins.Popup;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Application = Android.App.Application;

namespace DalneDor.Droid
{
    /// <summary>
    /// UserPortrait with orientation and size handled in code keeps the activity from being
    /// recreated on rotation.
    /// </summary>
    [Activity(Label = "ZallaNix", Icon = "@drawable/icon", Theme = "@style/splashscreen", MainLauncher = true, ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize, ScreenOrientation = ScreenOrientation.UserPortrait, WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateVisible)]
    [IntentFilter(new[] { Intent.ActionView },
                  Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable },
                  DataScheme = "https",
                  DataHost = "tickets.example",
                  DataPathPrefix= "/PromoCodePayment/"

        )]
    public class MainActivity : FormsAppCompatActivity
    {
        static MainActivity instance;
        // The package name doubles as the notification channel id, so posted notifications must
        // use the same value.
        internal static readonly string CHANNEL_ID = Android.App.Application.Context.PackageName;
        internal static readonly int NOTIFICATION_ID = 100;
        const string NOTIFICATION_ACTION = "ReceiverValue";

        public static MainActivity CurrentActivity
        {
            get
            {
                return instance;
            }
            set
            {
                instance = value;
            }
        }

        // Order matters: the tab and toolbar layouts must be set before base.OnCreate, and the
        // notification tap is read before LoadApplication so the App can route on the flags
        // already set.
        protected override void OnCreate(Bundle bundle)
        {
            TabLayoutResource = Resource.Layout.AboutTab;
            ToolbarResource = Resource.Layout.AboutToolbar;
           
            // Swaps from the splash theme to the main theme before the window is created.
            base.SetTheme(Resource.Style.MyTheme);
            base.OnCreate(bundle);
            FirebaseAnalytics firebase = FirebaseAnalytics.GetInstance(this);
            firebase.SetAnalyticsCollectionEnabled(true);
            // Logs the saved-state bundle as event parameters; on a fresh launch this bundle is
            // null.
            firebase.LogEvent(
           FirebaseAnalytics.Event.SelectContent,
           bundle);

            global::Xamarin.Forms.Forms.Init(this, bundle);
            CarouselViewRenderer.Init();
            Rg.Plugins.Popup.Popup.Init(this, bundle);
            // Asks for call and location permissions on every launch; results come back through
            // OnRequestPermissionsResult.
            RunTimePermission();

            PushNotificationTapped();

            CreateNotificationChannel();

            LoadApplication(new App());

            try
            {
                // Deep link handling: a search link needs SearchBy, SearchType and Id; otherwise
                // an EventId alone opens that event.
                if (Intent.Data != null)
                {
                    App.AutoSuggestion = new Services.Response.AutoSuggestion();
                    var SearchBy = Intent.Data.GetQueryParameter("SearchBy");
                    var SearchType = Intent.Data.GetQueryParameter("SearchType");
                    var Id = Intent.Data.GetQueryParameter("Id");
                    var EventId= Intent.Data.GetQueryParameter("EventId");
                    if (SearchBy != null && SearchType != null && Id != null)
                    {
                        // Non-numeric Id or SearchType throws FormatException, which the general
                        // catch below logs and shows as an error dialog.
                        App.AutoSuggestion.Id = Int32.Parse(Id);
                        App.AutoSuggestion.SearchBY = Int32.Parse(SearchType);
                        App.AutoSuggestion.Name = SearchBy;
                        App.TypeOfNotification = (int)Common.NotificationType.EventListing;
                    }
                    else if(EventId!=null)
                    {
                        App.EventId = EventId;
                        App.TypeOfNotification = (int)Common.NotificationType.VenueMap;
                        // Clears ticket count and price alert so an event opened by link does not
                        // inherit values from a previous alert.
                        App.NoOfTicket = null;
                        App.PriceAlertId = 0;
                    }
                }

#if DEBUG
                // Remote debugging of the web views in debug builds only.
                Android.Webkit.WebView.SetWebContentsDebuggingEnabled(true);
#endif
            }
            catch (Java.Net.MalformedURLException)
            {
                CreateAndShowDialog("There was an error creating the client. Verify the URL.", "Error");
            }
            catch (Exception ex)
            {
                Common.LogManager.Savelog(ex.StackTrace, ex.Message);
                CreateAndShowDialog(ex.Message, "Error");
            }

        }
        // Creates the high-importance channel once per launch; recreating an existing channel with
        // the same id leaves its user settings in place.
        private void CreateNotificationChannel()
        {
            try
            {
                if (Build.VERSION.SdkInt < Android.OS.BuildVersionCodes.O)
                {
                    // Notification channels are new in API 26 (and not a part of the
                    // support library). There is no need to create a notification
                    // channel on older versions of Android.
                    return;
                }
                var channel = new NotificationChannel(CHANNEL_ID, "FCMNotificationKey", Android.App.NotificationImportance.High)
                {
                    Description = "Select A Ticket Notification"
                };

                var notificationManager = (Android.App.NotificationManager)GetSystemService(Android.Content.Context.NotificationService);
                notificationManager.CreateNotificationChannel(channel);
            }
            catch (Exception ex)
            {
                ex.StackTrace.ToString();

            }


        }
        // Forwards results to the permissions plugin so its pending requests complete.
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
            PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        private void CreateAndShowDialog(String message, String title)
        {
            AlertDialog.Builder builder = new AlertDialog.Builder(this);
            builder.SetMessage(message);
            builder.SetTitle(title);
            builder.Create().Show();
        }

        // Runs when the app leaves the foreground; work is skipped when the screen is locking, so
        // only a real switch away saves history or schedules the reminder.
        protected override void OnStop()
        {
            KeyguardManager myKM = (KeyguardManager)(this.BaseContext?.GetSystemService(Context.KeyguardService));
            if (myKM != null && !myKM.IsKeyguardLocked)
            {
                Services.AccountManager.SaveRecentlyViewEvents();
                if (App.IsMapPageVisited)
                {
                    var localNotificationsImplementation = new DalneDor.Droid.Depedencies.LocalNotificationsImplementation();
                    // Schedules the best-price reminder ten seconds after leaving, but only once
                    // the map page was visited this session.
                    localNotificationsImplementation.Show("Best Price Guarantee", "If you find a better price call us and if we cant beat it we will give you a $25.00 Gift Card", 1, DateTime.Now.AddSeconds(10));
                }
            }
            // Runs whether or not the device is locked.
            Services.AccountManager.ReviewPopupDecision();
            base.OnStop();
        }
        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
        }
        private void RunTimePermission()
        {
            ActivityCompat.RequestPermissions(this, new String[] {
                  Android.Manifest.Permission.CallPhone,Android.Manifest.Permission.AccessCoarseLocation, Android.Manifest.Permission.AccessFineLocation }, 1);
        }

        // Reads the launching intent to decide which popup or page the app opens, storing the
        // result in App static state.
        private async void PushNotificationTapped()
        {
            try
            {
                // Resets per-launch flags first so values from an earlier notification do not
                // carry over.
                App.Thanks25PromoCode = string.Empty;
                App.IsChatFromFreeTicket = false;
                App.NotificationBunchId = 0;
                App.TypeOfNotification = 0;
                App.AutoSuggestion = null;
                App.EventId = null;
                DalneDor.Helpers.PushNotification push = new DalneDor.Helpers.PushNotification();
                // The local reminder shows a fixed best-price popup and skips all push handling.
                if (!string.IsNullOrEmpty(this.Intent.Action) && this.Intent.Action.Equals("LocalNotifierIntent"))
                {
                    App.IsLocalNotification = true;
                    App.NotificationPopupModel = new Models.NotificationPopupModel()
                    {
                        NotificationTitle = "Best Price Guarantee",
                        NotificationMessage = "Questions about our best price guarantee?  Call us at 555-010-0100",
                        NotificationType = Common.NotificationType.LocalNotification
                    };
                    return;
                }
                else
                {
                    var typeVal = this.Intent.GetStringExtra("notificationType");

                    if (!string.IsNullOrEmpty(typeVal))
                    {
                        // A non-numeric notificationType throws and the catch below drops the
                        // whole tap handling.
                        short notificationType = Convert.ToInt16(typeVal);
                        App.TypeOfNotification = notificationType;
                        if (this.Intent != null)
                        {
                            // A missing bunch id extra converts to 0.
                            App.NotificationBunchId = Convert.ToInt32(this.Intent.GetStringExtra("PushNotificationBunchId"));
                            switch (notificationType)
                            {
                                case (int)Common.NotificationType.EventFavoratie:
                                    App.NotificationPopupModel = new Models.NotificationPopupModel();
                                    App.NotificationPopupModel.NotificationTitle = this.Intent.GetStringExtra("notificationTitle");
                                    App.NotificationPopupModel.NotificationMessage = this.Intent.GetStringExtra("notificationMessage");
                                    App.NotificationPopupModel.NotificationType = (Common.NotificationType)notificationType;

                                    // A favorite notification titled "Promo Code" also activates
                                    // the THANKS25 code and records that it was seen.
                                    if ((Common.NotificationType)notificationType == Common.NotificationType.EventFavoratie && this.Intent.GetStringExtra("notificationTitle") == "Promo Code")
                                    {
                                        App.Thanks25PromoCode = "THANKS25";
                                        await push.SavePromoCodeNotificationStatus((int)Models.Services.TrackingStatus.NotificationOpened);
                                    }

                                    break;
                                case (int)Common.NotificationType.CouldYouSponsor:
                                    App.NotificationPopupModel = new Models.NotificationPopupModel();
                                    App.NotificationPopupModel.NotificationTitle = this.Intent.GetStringExtra("notificationTitle");
                                    App.NotificationPopupModel.NotificationMessage = this.Intent.GetStringExtra("notificationMessage");
                                    App.NotificationPopupModel.NotificationType = (Common.NotificationType)notificationType;
                                    await push.SaveNotificationTrackingStatus(App.NotificationBunchId, (int)Models.Services.TrackingStatus.NotificationOpened);
                                    break;

                                case (int)Common.NotificationType.PushAlert:
                                    var searchBY = this.Intent.GetStringExtra("SearchBY");
                                    var EventName = this.Intent.GetStringExtra("EventName");
                                    var Id = this.Intent.GetStringExtra("Id");
                                    // The search target is set only when the event name is
                                    // present; a present name with a missing or non-numeric Id or
                                    // SearchBY throws.
                                    if (!string.IsNullOrEmpty(EventName))
                                    {
                                        App.AutoSuggestion = new Services.Response.AutoSuggestion()
                                        {
                                            Id = Int32.Parse(Id),
                                            Name = EventName,
                                            SearchBY = Int32.Parse(searchBY)
                                        };
                                    }
                                    await push.SaveNotificationTrackingStatus(App.NotificationBunchId, (int)Models.Services.TrackingStatus.NotificationOpened);
                                    break;

                                case (int)Common.NotificationType.FreeTicketConcierge:
                                    App.IsChatFromFreeTicket = true;
                                    await push.SaveNotificationTrackingStatus(App.NotificationBunchId, (int)Models.Services.TrackingStatus.NotificationOpened);
                                    break;

                                case (int)Common.NotificationType.FavoritedEventResultAlert:
                                    var eventId = this.Intent.GetStringExtra("EventId");
                                    var noOfTicket = this.Intent.GetStringExtra("NoOfTicket");
                                    // Needs both the event id and ticket count; otherwise the tap
                                    // is ignored and not tracked.
                                    if (eventId != null && noOfTicket != null)
                                    {
                                        App.EventId = eventId;
                                        App.NoOfTicket = noOfTicket;
                                        App.PriceAlertId = 0;
                                        App.NotificationPopupModel = new Models.NotificationPopupModel();
                                        App.NotificationPopupModel.NotificationTitle = this.Intent.GetStringExtra("notificationTitle");
                                        App.NotificationPopupModel.NotificationMessage = this.Intent.GetStringExtra("notificationMessage");
                                        App.NotificationPopupModel.NotificationType = Common.NotificationType.FavoritedEventResultAlert;
                                        await push.SaveNotificationTrackingStatus(App.NotificationBunchId, (int)Models.Services.TrackingStatus.NotificationOpened);
                                    }
                                    break;

                            }
                        }
                    }

                }
                // Not reached for the local reminder path, which returns early, or after an
                // exception.
                CurrentActivity = this;
            }
            catch (Exception ex)
            {
                Common.LogManager.Savelog(ex.StackTrace, ex.Message);
            }
        }
        // Forces default configuration on every resource access, so system font scale and similar
        // settings never change the layout.
        public override Android.Content.Res.Resources Resources
        {
            get
            {
                Android.Content.Res.Resources res = base.Resources;

                Android.Content.Res.Configuration config = new Android.Content.Res.Configuration();
                config.SetToDefaults();
                res.UpdateConfiguration(config, res.DisplayMetrics);
                return res;
            }
        }

    }
}
