/*
 * Covers the Rewards tab against the stub server: the balance and tiers shown, redeeming a tier,
 * sharing a referral code, and entering one on a new device. SignInAndOpenRewards puts an account
 * and a purchase worth the requested points straight into the server under Server.Gate. It then
 * signs in through the app and opens Rewards. It can reuse a phone, so a second user can sign in
 * on the same device. CrossConnectivity and CrossShare are set and counted directly to test
 * offline use and sharing.
 */
using Android.Host;
using Plugin.Connectivity;
using Plugin.Share;
using StubServer;
using Xamarin.Forms;
using Xunit;

namespace DalneDor.Tests;

/// <summary>Rewards jobs: balance and tiers, redeeming, referring a friend, joining with a referral code.</summary>
[Collection("App")]
public class RewardsJobsTests
{
    /// <summary>
    /// Fails with the whole screen text in the message, so a missing line can be seen in the test
    /// output.
    /// </summary>
    static void See(Phone phone, string text) => Assert.True(phone.WaitFor(() => Screen.Text().Contains(text)), $"\"{text}\" not shown:\n{phone.ScreenText()}");

    /// <summary>A new account with purchases worth <paramref name="points"/> on the server, signed in through
    /// Settings → Go to Login on a fresh install (or on <paramref name="phone"/>), then the Rewards tab. (The Start page that login shows can throw
    /// in OnAppearing when its state list is not filled yet, a race outside these jobs, so crashes are not checked.)</summary>
    static (Phone Phone, string Email) SignInAndOpenRewards(double points, Phone phone = null)
    {
        // A 12-character prefix built from a fresh GUID keeps each address unique.
        var email = $"fan-{Guid.NewGuid():N}"[..12] + "@zallanix.example";
        var account = new Account { UserName = email, Email = email, FirstName = "Robin", CustomerId = "C77" };
        account.SetPassword("secret7");
        // Both writes happen under one hold of Server.Gate, so a reader taking the lock sees the
        // account and its points together.
        lock (Server.Gate) { Server.Accounts[email] = account; Server.Purchases.Add(new Purchase(email, "Stadium Tour", points)); }
        phone ??= Install.Start();
        phone.Tap("Settings");
        phone.Tap("Go to Login");
        phone.Type("Email", email);
        phone.Type("Password", "secret7");
        phone.Tap("Login");
        phone.Tap("Rewards");
        return (phone, email);
    }

    [Fact]
    public void RewardsTab_ShowsTheServersBalanceAndTiers_AndAsksToLoginOnceSignedOut()
    {
        var (phone, email) = SignInAndOpenRewards(1730);

        // The figure must match the server's balance, e.g. 1730 for a single 1730-point purchase.
        See(phone, $"You have {Server.Balance(email)} Reward points");
        Assert.Equal(1730, Server.Balance(email));
        var tiers = phone.OnMain(() => ((Picker)Screen.Find("-- Select Reward Points --", i => i.Kind == "Picker").Element).Items.ToList());
        // Tiers run from 250 to 1500 in steps of 250, each worth points/25 dollars, e.g. 500 gives
        // a $20 coupon.
        Assert.Equal(new[] { 250, 500, 750, 1000, 1250, 1500 }.Select(p => $"{p} (Get ${p / 25} Coupon Code)"), tiers);

        phone.Tap("Settings");
        phone.Toggle(3); // Logout
        phone.Tap("Rewards");
        See(phone, "Please login.");
        Assert.DoesNotContain("Reward points", phone.ScreenText());

        CrossConnectivity.Current.IsConnected = false; // offline, the tab says so and is not left busy
        // Connectivity is restored in finally, so later tests run online.
        try
        {
            phone.Tap("Start");
            phone.Tap("Rewards");
            Assert.True(phone.WaitFor(() => phone.AlertLog.Contains("Alert!: Check your internet connection [Ok] -> Ok")));
            Assert.True(phone.WaitFor(() => !Screen.Text().Contains("(busy)")), phone.ScreenText());
        }
        finally { CrossConnectivity.Current.IsConnected = true; }
    }

    [Fact]
    public void RedeemATier_TheServerRecordsItAndTheBalanceShownDrops()
    {
        var (phone, email) = SignInAndOpenRewards(800);
        See(phone, "You have 800 Reward points");

        // Redeeming 500 of 800 points leaves 300. The picker then offers only the 250 tier, as "[1
        // options]" on screen shows.
        phone.Pick("-- Select Reward Points --", "500 (Get $20 Coupon Code)");
        phone.Tap("Redeem Points");

        See(phone, "You have 300 Reward points");
        var redemption = Assert.Single(Server.Redemptions, r => r.Email == email);
        Assert.Equal(500, redemption.Points);
        Assert.Equal(300, Server.Balance(email));
        // The success alert carries the coupon code the server recorded for this redemption.
        Assert.Contains(phone.AlertLog, a => a.StartsWith("Success!") && a.Contains(redemption.CouponCode));
        Assert.Contains("250 (Get $10 Coupon Code) [1 options]", phone.ScreenText());
    }

    [Fact]
    public void ReferAFriend_SharesTheServersCode_AndReusesItTheSecondTime()
    {
        var (phone, email) = SignInAndOpenRewards(300);
        See(phone, "Refer A Friend");
        // Counting from the current share total keeps shares made by earlier tests out of the
        // checks.
        var before = CrossShare.Shared.Count;

        phone.Tap("Refer A Friend");
        Assert.True(phone.WaitFor(() => CrossShare.Shared.Count == before + 1));
        phone.Tap("Refer A Friend");
        Assert.True(phone.WaitFor(() => CrossShare.Shared.Count == before + 2));

        string code;
        lock (Server.Gate) code = Server.ReferralCodes[email];
        var shared = CrossShare.Shared.Skip(before).ToList();
        // Both taps share the one code the server holds for this user, with the same title and
        // text.
        Assert.All(shared, m => Assert.Equal(("ZallaNix", "Referral Code = " + code), (m.Title, m.Text)));
        Assert.Contains("play.google.com", shared[0].Url);

        phone.Tap("Settings"); // after a logout, the next user on this phone shares their own code
        phone.Toggle(3);
        // Reusing the phone checks that the first user's code is not carried over to the next.
        var (_, other) = SignInAndOpenRewards(300, phone);
        See(phone, "Refer A Friend");
        phone.Tap("Refer A Friend");
        Assert.True(phone.WaitFor(() => CrossShare.Shared.Count == before + 3));
        lock (Server.Gate) Assert.Equal("Referral Code = " + Server.ReferralCodes[other], CrossShare.Shared.Last().Text);
    }

    [Fact]
    public void NewDevice_ReferralPopupRefusesAnUnknownCodeWithTheServersMessage_AndAcceptsAFriendsCode()
    {
        // A random code is registered for an invented friend account, so Join can succeed.
        var code = "ZNF" + Guid.NewGuid().ToString("N")[..5].ToUpperInvariant();
        lock (Server.Gate) Server.ReferralCodes[$"friend-{code}@zallanix.example"] = code;
        var phone = Install.Start(keepReferralPopup: true);
        See(phone, "== ReferalCodePopUp");

        phone.Type("Referral Code", "NOSUCH1");
        phone.Tap("Join");
        // An unknown code shows the server's message and leaves the popup open.
        See(phone, "Label: Invalid referral code");
        Assert.Contains("== ReferalCodePopUp", phone.ScreenText());

        phone.Type("Referral Code", code);
        phone.Tap("Join");
        // A valid code closes the popup, records the referral for this device and leaves the Start
        // page up.
        Assert.True(phone.WaitFor(() => !Screen.Text().Contains("ReferalCodePopUp")), phone.ScreenText());
        lock (Server.Gate) Assert.Contains(Server.Referrals, r => r.Code == code && r.DeviceId == phone.DeviceId);
        Assert.Contains("== StartPage", phone.ScreenText());
        Assert.Empty(phone.Crashes);
    }
}
