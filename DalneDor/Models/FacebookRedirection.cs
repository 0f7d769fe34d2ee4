using DalneDor.Services;

namespace DalneDor.Models
{
    /// <summary>
    /// The HomePage arguments that StartPageViewModel.GoToEventsByFacebook builds instead of navigating.
    /// </summary>
    public class FacebookRedirection
    {
        public HomeInfo HomeInfo { get; set; }

        public UrlParameter UrlParameter { get; set; }
    }
}
