/*
 * Two ticket notification kinds numbered from 0, so an unset value reads as Free_Tickets.
 */
namespace DalneDor.Services
{
    public enum Notification
    {
        Free_Tickets = 0,
        Discount_Tickets = 1,
    }
}
