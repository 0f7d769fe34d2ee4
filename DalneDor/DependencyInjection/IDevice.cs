/*
 * Platform hook that returns a string identifier for the current device.
 */
namespace DalneDor.DependencyInjection
{
    public interface IDevice
    {
        string GetIdentifier();
    }
}
