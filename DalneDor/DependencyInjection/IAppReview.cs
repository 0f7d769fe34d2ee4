/*
 * Platform hook that opens the app's store page, implemented in each platform project.
 */
namespace DalneDor.DependencyInjection
{
    public interface IAppReview
    {
        void OpenAppStore();

    }
   
}
