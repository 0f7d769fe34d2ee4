/*
 * Drives account flows end to end on fresh app installs: registration, login, settings switches,
 * password change and reset, logout, token renewal and social sign-in. Each flow is checked on the
 * screen text and in the stub server's records. The small helpers wait for a control or text
 * before acting, since the app updates asynchronously. LoginPage, Registered and Settings chain
 * those waits to reach a given page. Each test makes its own address with NewEmail, so accounts on
 * the shared server do not collide. The "App" collection runs these tests one at a time against
 * one server and the app's static state.
 */
using Android.Host;
using StubServer;
using Xunit;

namespace DalneDor.Tests;

/// <summary>Account jobs from the start, through MainActivity and the app's pages.</summary>
[Collection("App")]
public class AccountJobsTests
{
    static string NewEmail() => "u" + Guid.NewGuid().ToString("N")[..8] + "@example.com";

    // The machine may be slow: wait for what a step brings before the next one.
    static void Tap(Phone phone, string text)
    {
        // Waiting first keeps the tap from missing a control the app has not rendered yet. The
        // wait's result is not checked, so on a timeout the tap still runs.
        phone.WaitFor(() => Screen.Find(text) != null);
        phone.Tap(text);
    }

    /// <summary>
    /// Returns WaitFor's result. Callers wrap it in Assert.True where the text must appear, and
    /// ignore it where only the wait matters.
    /// </summary>
    static bool Shows(Phone phone, string text) => phone.WaitFor(() => Screen.Text().Contains(text));

    /// <summary>
    /// AlertLog lines record the alert together with the button that answered it, so the whole line
    /// is matched, e.g. "Alert!: Incorrect password. [Ok] -&gt; Ok".
    /// </summary>
    static bool Alerted(Phone phone, string alert) => phone.WaitFor(() => phone.AlertLog.Contains(alert));

    /// <summary>
    /// Starts a fresh install and reaches the login page through the Settings tab's Go to Login
    /// button.
    /// </summary>
    static Phone LoginPage()
    {
        var phone = Install.Start();
        Tap(phone, "Settings");
        Tap(phone, "Go to Login");
        return phone;
    }

    /// <summary>
    /// Fills the form and taps Login without waiting for any outcome, so callers assert the result
    /// themselves.
    /// </summary>
    static void LogIn(Phone phone, string email, string password)
    {
        phone.Type("Email", email);
        phone.Type("Password", password);
        Tap(phone, "Login");
    }

    /// <summary>Registers through the app's Signup form (on a fresh install, or on <paramref name="phone"/>'s login
    /// page); the app then signs the user in.</summary>
    static Phone Registered(string email, string password = "secret1", Phone phone = null)
    {
        // Without a phone, a fresh install is taken to the login page first. A phone that is
        // passed in must already show that page, or Signup will not be there to tap.
        phone ??= LoginPage();
        Tap(phone, "Signup");
        // Signup's entries are addressed by index: first name, last name, email, password, and a
        // confirmation that matches the password here.
        foreach (var (entry, text) in new[] { ("0", "Ann"), ("1", "Lee"), ("2", email), ("3", password), ("4", password) })
            phone.Type(entry, text);
        Tap(phone, "Register");
        // Registration ends signed in on the Start tab, so the helper fails at once if that screen
        // never comes.
        Assert.True(Shows(phone, "Tabs: [Start]")); // signed in, back at the tabs
        return phone;
    }

    /// <summary>The app started anew; the review popup that a stop asks for is put off.</summary>
    static void Restart(Phone phone)
    {
        // The loop dismisses the review popup for as long as it is up, so that later taps reach
        // the tabs.
        phone.Launch();
        while (phone.ScreenText().Contains("== AppReViewPopupPage")) Tap(phone, "Remind me Later");
    }

    /// <summary>The Settings tab, once it shows <paramref name="expected"/> (the profile loads after the tab shows).</summary>
    static string Settings(Phone phone, string expected)
    {
        Tap(phone, "Settings");
        // The Shows result is not checked: if the text never appears, the screen is still returned
        // and the caller's Contains assertions report it.
        Shows(phone, expected);
        return phone.ScreenText();
    }

    [Fact]
    public void RegisterFromSettingsAfterAMismatchedConfirmPassword()
    {
        var email = NewEmail();
        var phone = LoginPage();
        Tap(phone, "Signup");
        foreach (var (entry, text) in new[] { ("0", "Ann"), ("1", "Lee"), ("2", email), ("3", "secret1"), ("4", "secret2") })
            phone.Type(entry, text);
        Tap(phone, "Register");
        // Checked without waiting: the mismatch is caught on the page before anything is sent.
        Assert.Contains("Entry 4: \"\" (Password didn't match)", phone.ScreenText());
        Assert.False(Server.Accounts.ContainsKey(email));

        // Only the confirmation is retyped; the other entries keep what was typed on the first
        // try.
        phone.Type("4", "secret1");
        Tap(phone, "Register");
        Assert.True(Shows(phone, "Tabs: [Start]"));
        var account = Server.Accounts[email];
        Assert.Equal(("Ann", "Lee", true, true, true), (account.FirstName, account.LastName, account.FreeTickets, account.DiscountTickets, account.ShowPriceBubbleOnMap));
        Assert.True(account.CheckPassword("secret1"));
        var screen = Settings(phone, email);
        Assert.Contains("Label: " + email, screen);
        Assert.Contains("Label: " + account.CustomerId, screen);
    }

    [Fact]
    public void LogInShowsTheProfileAfterAMalformedEmailAndAWrongPassword()
    {
        var email = NewEmail();
        Registered(email);
        var phone = LoginPage();

        LogIn(phone, "ann@example", "secret1");
        Assert.Contains("Entry 0: \"\" (Email address is not correct)", phone.ScreenText());
        Assert.Empty(phone.AlertLog);

        LogIn(phone, email, "wrong1");
        Assert.True(Alerted(phone, "Alert!: The user name or password is incorrect. [Ok] -> Ok"));

        // The email stays filled in from the failed attempt, so only the password is typed again.
        phone.Type("Password", "secret1");
        Tap(phone, "Login");
        var screen = Settings(phone, email);
        Assert.Contains("Tabs: Start | Rewards | Recent | [Settings] | Page Tips", screen);
        Assert.Contains("Label: Ann", screen);
        Assert.Contains("Label: " + Server.Accounts[email].CustomerId, screen);
        Assert.Contains("Label: " + email, screen);
    }

    [Fact]
    public void NotificationAndMapSettingsReachTheServerAndShowOnTheNextStart()
    {
        var email = NewEmail();
        var phone = Registered(email);
        Settings(phone, email);
        phone.Toggle(0); // Free Tickets
        phone.Toggle(2); // Show Price Bubbles
        Tap(phone, "Start");
        var account = Server.Accounts[email];
        // WaitFor polls the live server account, because the update may land after the tab change
        // returns.
        Assert.True(phone.WaitFor(() => !account.FreeTickets));
        Assert.Equal((false, true, false), (account.FreeTickets, account.DiscountTickets, account.ShowPriceBubbleOnMap));

        Restart(phone);
        var screen = Settings(phone, email);
        Assert.Contains("Switch 0: off", screen);
        Assert.Contains("Switch 1: on", screen);
        Assert.Contains("Switch 2: off", screen);
    }

    [Fact]
    public void ChangePasswordThenLogInWithTheNewOne()
    {
        var email = NewEmail();
        var phone = Registered(email);
        Settings(phone, email);
        Tap(phone, "Change Password");
        phone.Type("Old Password", "nope1");
        phone.Type("New Password", "newpass1");
        phone.Type("Confirm Password", "newpass1");
        Tap(phone, "Change");
        // A wrong old password gives this alert and leaves the stored password as it was. The
        // popup keeps the new values, so only the old password is retyped.
        Assert.True(Alerted(phone, "Alert!: Incorrect password. [Ok] -> Ok"));

        phone.Type("Old Password", "secret1");
        Tap(phone, "Change");
        Assert.True(Alerted(phone, "Success!: Your password has been changed successfully. [Ok] -> Ok"));
        Assert.True(phone.WaitFor(() => !Screen.Text().Contains("== ChangePasswordPage"))); // signed in again, the popup closes
        Assert.True(Server.Accounts[email].CheckPassword("newpass1"));

        // A fresh install shows the new password works for a clean sign-in, not only in the
        // current session.
        phone = LoginPage();
        LogIn(phone, email, "newpass1");
        Assert.Contains("Label: " + email, Settings(phone, email));
    }

    [Fact]
    public void ForgotPasswordResetWithTheMailedCodeAfterAWrongOne()
    {
        var email = NewEmail();
        Registered(email);
        var phone = LoginPage();
        Tap(phone, "Forgot your password?");
        phone.Type("Email", email);
        Tap(phone, "Verify Email");
        Assert.True(Shows(phone, "Enter OTP"));
        // Takes the most recent mail sent to this address from the server's outbox, as a user
        // would read it.
        var code = Server.Outbox.Last(m => m.Email == email).Code;

        // The server checks the code when the password is reset; a wrong one is entered again.
        phone.Type("Enter OTP", code == "000000" ? "111111" : "000000");
        Tap(phone, "Validate OTP");
        phone.Type("0", "fresh12");
        phone.Type("1", "fresh12");
        Tap(phone, "Reset Password");
        Assert.True(Alerted(phone, "Alert!: The reset code is incorrect [Ok] -> Ok"));
        Assert.True(Shows(phone, "Validate OTP"));
        // The failed reset leaves the original password in place on the server.
        Assert.True(Server.Accounts[email].CheckPassword("secret1"));

        phone.Type("0", code); // the OTP field, which keeps the wrong code
        Tap(phone, "Validate OTP");
        // The new passwords typed before stay in their entries, so Reset Password is tapped
        // without retyping them.
        Tap(phone, "Reset Password");
        Assert.True(Shows(phone, "Label: Your password has been reset succesfully. Please go to login page"));

        Tap(phone, "Go to login");
        LogIn(phone, email, "fresh12");
        Assert.Contains("Label: " + email, Settings(phone, email));
    }

    [Fact]
    public void LogOutFromSettings()
    {
        var email = NewEmail();
        var phone = Registered(email);
        Settings(phone, email);
        // Switch 3 on Settings is the logout control. Afterwards the tab shows Go to Login and no
        // profile label.
        phone.Toggle(3); // Logout
        var screen = Settings(phone, "Go to Login");
        Assert.Contains("[Button: Go to Login]", screen);
        Assert.DoesNotContain("Label: Profile", screen);
    }

    [Fact]
    public void AnExpiredStoredTokenIsRenewedAtTheStart()
    {
        var email = NewEmail();
        var phone = LoginPage();
        Environment.SetEnvironmentVariable("DALNEDOR_SIGNIN_EMAIL", "maya-" + email); // a Facebook user signs in and out first
        Environment.SetEnvironmentVariable("DALNEDOR_SIGNIN_KEY", email);
        // The variables are cleared in finally, so later sign-ins in other tests set their own
        // values.
        try { Tap(phone, "facebook.png"); Assert.True(Shows(phone, "Label: maya-" + email)); }
        finally { Environment.SetEnvironmentVariable("DALNEDOR_SIGNIN_EMAIL", null); Environment.SetEnvironmentVariable("DALNEDOR_SIGNIN_KEY", null); }
        // Logging out and returning to the login page puts the phone where Registered expects it.
        phone.Toggle(3); // Logout
        Tap(phone, "Settings");
        Tap(phone, "Go to Login");
        Registered(email, phone: phone);
        Settings(phone, email);
        // Two weeks pass: the token expires on the server and by the date the phone stored with it.
        lock (Server.Gate)
            foreach (var (token, t) in Server.BearerTokens.Where(t => t.Value.UserName == email).ToList())
                Server.BearerTokens[token] = t with { Expires = DateTime.UtcNow.AddMinutes(-1) };
        // The expiry the phone stored is moved into the past as well, so at the next start both
        // the app's copy and the server's token are out of date.
        Plugin.Settings.CrossSettings.Current.AddOrUpdateValue("TokenExpiryDate", DateTime.UtcNow.AddMinutes(-1).ToString("R"));

        Restart(phone);
        var screen = Settings(phone, email);
        Assert.Contains("Label: " + email, screen);
        // The restart must renew the token silently, with no Token Expired alert, and leave a
        // server token for this user that is still valid.
        Assert.DoesNotContain(phone.AlertLog, a => a.Contains("Token Expired"));
        Assert.Contains(Server.BearerTokens.Values, t => t.UserName == email && t.Expires > DateTime.UtcNow);
    }

    [Fact]
    public void SignInWithFacebookAndWithTwitter()
    {
        // Each provider runs on its own fresh install with a new email passed through the
        // environment variable.
        foreach (var provider in new[] { "facebook", "twitter" })
        {
            var email = NewEmail();
            Environment.SetEnvironmentVariable("DALNEDOR_SIGNIN_EMAIL", email);
            try
            {
                var phone = LoginPage();
                Tap(phone, provider + ".png");
                var userName = provider == "facebook" ? email : email.Split('@')[0];
                Assert.True(Shows(phone, "Label: " + email));
                var account = Server.Accounts[userName];
                // Compares the provider name with case ignored, along with the key and first name
                // stored on the account.
                Assert.Equal((provider, "100200300", "Sam"), (account.LoginProvider.ToLowerInvariant(), account.ProviderKey, account.FirstName));
                Assert.Contains("Tabs: Start | Rewards | Recent | [Settings] | Page Tips", phone.ScreenText());
                Tap(phone, "Rewards"); // the server finds the account by the user name the app signs in with
                // The screen text is the failure message, so a failing run shows what the Rewards
                // tab displayed.
                Assert.True(Shows(phone, "You have 0 Reward points"), phone.ScreenText());
                Tap(phone, "Settings");
                phone.Toggle(3); // Logout, so the next sign-in starts anew
            }
            finally { Environment.SetEnvironmentVariable("DALNEDOR_SIGNIN_EMAIL", null); }
        }
    }
}
