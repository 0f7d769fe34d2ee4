using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace DalneDor.Helpers
{
    /// <summary>
    /// The review popup's state, kept like <see cref="Settings"/>. ReviewDecision holds a
    /// <see cref="Decision"/> value and starts as Remind_Me_Later, so the popup opens after the
    /// app has been used and stopped once.
    /// </summary>
    public static class AppReviewSettings
    {
        private static ISettings AppSettings
        {
            get
            {
                return CrossSettings.Current;
            }
        }

        public static int ReviewDecision
        {
            get
            {
                return AppSettings.GetValueOrDefault("ReviewDecision", (int)Decision.Remind_Me_Later);
            }
            set
            {
                AppSettings.AddOrUpdateValue("ReviewDecision", value);
            }
        }

        public static bool IsReviewPopupOpen
        {
            get
            {
                return AppSettings.GetValueOrDefault("IsReviewPopupOpen", false);
            }
            set
            {
                AppSettings.AddOrUpdateValue("IsReviewPopupOpen", value);
            }
        }
    }
}
