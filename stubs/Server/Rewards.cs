// Stand-in for the rewards part of the app's own web API: device registration, reward points from purchases,
// redeeming points for coupons, referral codes.
using System.Security.Cryptography;

namespace StubServer;

public class Device { public string DeviceId, FcmToken, CustomerId; public int Os; }
public record Purchase(string Email, string EventName, double Points);
public record Redemption(string Email, string DeviceId, int Points, string CouponCode);
public record Referral(string Code, string Owner, string DeviceId, string EmailId);

public record DeviceRegistrationRequest(string DeviceID, string DeviceRegisterKey, int DeviceOS);
public record RedeemRequest(string DeviceId, string EmailId, int RedeemPoint);
public record ReferralRequest(string DeviceId, string ReferalCode, string EmailId);

public static partial class Server
{
    public static readonly Dictionary<string, Device> Devices = new();
    /// <summary>Purchases earning reward points (1 point per dollar); tests may add more.</summary>
    public static readonly List<Purchase> Purchases = new()
    {
        new("fan@zallanix.example", "Spring Concert", 1200), new("fan@zallanix.example", "Home Game", 530),
        new("guest@zallanix.example", "Comedy Night", 120),
    };
    public static readonly List<Redemption> Redemptions = new();
    /// <summary>Referral code by owner: the e-mail, or "device:ID" when the app sent no e-mail.</summary>
    public static readonly Dictionary<string, string> ReferralCodes = new(StringComparer.OrdinalIgnoreCase);
    public static readonly List<Referral> Referrals = new();

    public static double Balance(string email) =>
        Purchases.Where(p => string.Equals(p.Email, email, StringComparison.OrdinalIgnoreCase)).Sum(p => p.Points)
        - Redemptions.Where(r => string.Equals(r.Email, email, StringComparison.OrdinalIgnoreCase)).Sum(r => r.Points);

    public static void MapRewardsApi(this WebApplication app)
    {
        app.MapPost("/api/Account/DeviceRegistration", (DeviceRegistrationRequest r) =>
        {
            lock (Gate)
            {
                if (string.IsNullOrWhiteSpace(r.DeviceID)) return Reply(false, "DeviceID is required");
                var isNew = !Devices.TryGetValue(r.DeviceID, out var device);
                if (isNew)
                    Devices[r.DeviceID] = device = new Device
                    {
                        DeviceId = r.DeviceID,
                        CustomerId = Accounts.Values.FirstOrDefault(a => a.DeviceId == r.DeviceID)?.CustomerId ?? NewCustomerId(),
                    };
                (device.FcmToken, device.Os) = (r.DeviceRegisterKey, r.DeviceOS);
                return Reply(true, isNew ? "Device registered" : "Device updated", 200, ("IsNewDevice", isNew), ("CustomerId", device.CustomerId));
            }
        });

        app.MapGet("/api/PurchaseHistory/PurchaseHistoryInfo", (string emailId) =>
        {
            lock (Gate)
            {
                // The app sends the user name it signs in with (for Twitter the handle).
                Accounts.TryGetValue(emailId ?? "", out var account);
                var email = account?.Email ?? emailId;
                var known = account != null || !string.IsNullOrEmpty(emailId) && Purchases.Any(p => string.Equals(p.Email, emailId, StringComparison.OrdinalIgnoreCase));
                return known ? Reply(true, "", 200, ("TotalAmount", Balance(email))) : Reply(false, "No customer found for this email", 200, ("TotalAmount", 0.0));
            }
        });

        app.MapPost("/api/RedeemPoints/SaveRedeemPointsDetail", (HttpRequest request, RedeemRequest r) =>
        {
            lock (Gate)
            {
                var a = Bearer(request);
                if (a == null) return Denied();
                if (!string.Equals(a.UserName, r.EmailId, StringComparison.OrdinalIgnoreCase)) return Reply(false, "The user does not match the signed-in user");
                if (r.RedeemPoint <= 0 || r.RedeemPoint % 250 != 0 || r.RedeemPoint > 2500) return Reply(false, "Points are redeemed in steps of 250, up to 2500");
                if (r.RedeemPoint > Balance(a.Email)) return Reply(false, "Not enough reward points");
                var coupon = "ZN-" + Convert.ToHexString(RandomNumberGenerator.GetBytes(4));
                Redemptions.Add(new Redemption(a.Email, r.DeviceId, r.RedeemPoint, coupon));
                return Reply(true, $"Your ${r.RedeemPoint / 25} coupon code is {coupon}");
            }
        });

        app.MapPost("/api/RefferalService/RefferalCode", (ReferralRequest r) =>
        {
            lock (Gate)
            {
                var owner = ReferralOwner(r);
                if (owner == null) return Reply(false, "Unable to generate referral code");
                if (!ReferralCodes.TryGetValue(owner, out var code))
                {
                    do code = "ZN" + Convert.ToHexString(RandomNumberGenerator.GetBytes(3)); while (ReferralCodes.ContainsValue(code));
                    ReferralCodes[owner] = code;
                }
                return Reply(true, code);
            }
        });

        app.MapPost("/api/RefferalService/JoinWithRefferalCode", (ReferralRequest r) =>
        {
            lock (Gate)
            {
                if (string.IsNullOrWhiteSpace(r.DeviceId) || string.IsNullOrWhiteSpace(r.ReferalCode)) return Reply(false, "Please enter a referral code");
                var owner = ReferralCodes.FirstOrDefault(c => string.Equals(c.Value, r.ReferalCode.Trim(), StringComparison.OrdinalIgnoreCase)).Key;
                if (owner == null) return Reply(false, "Invalid referral code");
                if (owner == ReferralOwner(r) || owner == "device:" + r.DeviceId || FindByEmail(owner)?.DeviceId == r.DeviceId)
                    return Reply(false, "You cannot use your own referral code");
                if (Referrals.Any(x => x.DeviceId == r.DeviceId)) return Reply(false, "This device has already joined with a referral code");
                Referrals.Add(new Referral(ReferralCodes[owner], owner, r.DeviceId, r.EmailId));
                return Reply(true, "Referral code accepted");
            }
        });
    }

    static string ReferralOwner(ReferralRequest r) =>
        !string.IsNullOrWhiteSpace(r.EmailId) ? r.EmailId.Trim() : !string.IsNullOrWhiteSpace(r.DeviceId) ? "device:" + r.DeviceId : null;
}
