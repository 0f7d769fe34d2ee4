/*
 * Kinds of search target, numbered from 1 and stored as ints in suggestions and in view history.
 */
namespace DalneDor.Models
{
    public enum SearchBy
    {
        EventName = 1,
        VenueName = 2,
        Performer=3,
    }
}
