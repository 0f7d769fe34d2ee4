using DalneDor.DependencyInjection;

[assembly: Xamarin.Forms.Dependency(typeof(DalneDor.Droid.ApplicationUpdateService))]
namespace DalneDor.Droid
{
    /// <summary>
    /// Offers the update on the app's store listing, opened as AppReviewService opens it.
    /// </summary>
    public class ApplicationUpdateService : IApplicationUpdate
    {
        public void ApplicationUpdate()
        {
            new AppReviewService().OpenAppStore();
        }
    }
}
