/*
 * Platform hook with a single call that starts the application update step.
 */
namespace DalneDor.DependencyInjection
{
    public interface IApplicationUpdate
    {
        void ApplicationUpdate();
    }
}
