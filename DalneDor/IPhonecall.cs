/*
 * Platform hook that dials a phone number and separately sets a location.
 */
namespace DalneDor
{
    public interface IPhoneCall
    {
        void MakeACall(string PhoneNumber);
        void SetLocation();
    }
}
