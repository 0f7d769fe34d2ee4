/*
 * Platform hook that records a named analytics event along with an id string.
 */
namespace DalneDor.DependencyInjection
{
    public interface IFirebaseEvents
    {
        void WriteEvents(string eventsName, string eventId);
    }
}
