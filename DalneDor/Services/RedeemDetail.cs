/*
 * Redemption request: device id, email id and the integer number of points to redeem.
 */
using DalneDor.Models;

namespace DalneDor.Services
{
    public class RedeemDetail
    {
        public string DeviceId { get; set; }
        public string EmailId { get; set; }
        public int RedeemPoint { get; set; }
    }
}
