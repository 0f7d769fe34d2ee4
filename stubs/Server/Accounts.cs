// Stand-in for the account part of the app's own web API: register, external (Facebook/Twitter) register,
// /Token (OAuth password grant), UserInfo, notification settings, change/forgot/reset password.
using System.Security.Cryptography;
using System.Text;

namespace StubServer;

public class Account
{
    public string UserName, Email, FirstName, LastName, CustomerId, StateName, LoginProvider, ProviderKey;
    public string DeviceId, DeviceToken;
    public int Platform;
    public bool DiscountTickets, FreeTickets, ShowPriceBubbleOnMap;
    internal byte[] Salt, Hash;

    public void SetPassword(string password)
    {
        Salt = RandomNumberGenerator.GetBytes(16);
        Hash = Derive(password);
    }

    public bool CheckPassword(string password) => CryptographicOperations.FixedTimeEquals(Hash, Derive(password));

    byte[] Derive(string password) => Rfc2898DeriveBytes.Pbkdf2(password ?? "", Salt, 10000, HashAlgorithmName.SHA256, 32);
}

public record BearerToken(string UserName, DateTime Expires);
public record OtpMail(string Email, string Code, int ResetId, DateTime Sent);
public record PasswordReset(int ResetId, string Email, string Code, DateTime Expires) { public bool Used { get; set; } }

public record RegistrationRequest(string Email, string FirstName, string LastName, string Password, string ConfirmPassword,
    string DeviceToken, int Platform, string StateName, string DeviceID, bool DiscountTickets, bool FreeTickets,
    bool ShowPriceBubbleOnMap, string ProviderKey, string LoginProvider, string UserName);
public record NotificationSettingsRequest(bool DiscountTickets, bool FreeTickets, bool ShowPriceBubbleOnMap);
public record ChangePasswordRequest(string OldPassword, string NewPassword, string ConfirmPassword);
public record ForgotPasswordRequest(string Email, string DeviceId);
public record ResetPasswordRequest(string Email, string NewPassword, string OTP, int ResetOtpId);

public static partial class Server
{
    /// <summary>Accounts by user name (the e-mail, or a Twitter user name).</summary>
    public static readonly Dictionary<string, Account> Accounts = new(StringComparer.OrdinalIgnoreCase);
    /// <summary>
    /// Accounts, tokens and reset codes exist only in these in-memory collections, so all of them
    /// are gone when the process stops.
    /// </summary>
    public static readonly Dictionary<string, BearerToken> BearerTokens = new();
    /// <summary>Password-reset codes "mailed" by ForgotPassword, plain text.</summary>
    public static readonly List<OtpMail> Outbox = new();
    public static readonly Dictionary<int, PasswordReset> PasswordResets = new();
    public static string ExternalLoginByPassKey = Environment.GetEnvironmentVariable("EXTERNAL_LOGIN_BYPASS_KEY") ?? "stand-in-bypass-key";
    public static TimeSpan TokenLifetime = TimeSpan.FromDays(14);
    static int customerCounter = 1000, resetCounter;

    public static void MapAccountApi(this WebApplication app)
    {
        app.MapPost("/api/Account/Register", (RegistrationRequest r) =>
        {
            lock (Gate)
            {
                var problem = CheckRegistration(r);
                if (problem == null && FindByEmail(r.Email) != null) problem = "Email already registered";
                if (problem != null) return Reply(false, problem);
                Accounts[r.Email] = NewAccount(r, r.Email);
                return Reply(true, "Registration successful");
            }
        });

        app.MapPost("/api/ExternalLogin/Register", (RegistrationRequest r) =>
        {
            lock (Gate)
            {
                if (string.IsNullOrWhiteSpace(r.LoginProvider) || string.IsNullOrWhiteSpace(r.ProviderKey) || string.IsNullOrWhiteSpace(r.UserName))
                    return Reply(false, "Login provider, provider key and user name are required");
                var account = Accounts.Values.FirstOrDefault(a => a.LoginProvider == r.LoginProvider && a.ProviderKey == r.ProviderKey)
                    ?? (Accounts.TryGetValue(r.UserName, out var byName) ? byName : null);
                if (account == null && FindByEmail(r.Email) != null) return Reply(false, "Email already registered");
                if (account == null) Accounts[r.UserName] = account = NewAccount(r, r.UserName);
                else if (account.ProviderKey != null && (account.LoginProvider != r.LoginProvider || account.ProviderKey != r.ProviderKey))
                    return Reply(false, "This user is registered with another login");
                account.LoginProvider = r.LoginProvider;
                account.ProviderKey = r.ProviderKey;
                (account.DeviceId, account.DeviceToken, account.Platform) = (r.DeviceID, r.DeviceToken, r.Platform);
                return Reply(true, "Registration successful");
            }
        });

        app.MapPost("/Token", async (HttpRequest request) =>
        {
            var form = request.HasFormContentType ? await request.ReadFormAsync() : FormCollection.Empty;
            if (form["grant_type"] != "password")
                return Results.Json(new { error = "unsupported_grant_type", error_description = "The grant type is not supported." }, statusCode: 400);
            lock (Gate)
            {
                Accounts.TryGetValue(form["username"].ToString(), out var account);
                var bypass = form["ExternalLoginByPassKey"].ToString();
                var ok = account != null && (bypass != "" ? bypass == ExternalLoginByPassKey && account.LoginProvider != null : account.CheckPassword(form["password"]));
                if (!ok) return Results.Json(new { error = "invalid_grant", error_description = "The user name or password is incorrect." }, statusCode: 400);
                account.DeviceId = form["DeviceID"];
                account.DeviceToken = form["DeviceToken"];
                account.Platform = int.TryParse(form["Platform"], out var platform) ? platform : 0;
                // The token is only a random URL-safe key into BearerTokens; nothing about the
                // user is encoded in it.
                var token = Convert.ToBase64String(RandomNumberGenerator.GetBytes(32)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
                var issued = DateTime.UtcNow;
                BearerTokens[token] = new BearerToken(account.UserName, issued + TokenLifetime);
                return Results.Json(new Dictionary<string, object>
                {
                    ["access_token"] = token, ["token_type"] = "bearer", ["expires_in"] = (long)TokenLifetime.TotalSeconds,
                    ["userName"] = account.UserName, [".issued"] = issued.ToString("R"), [".expires"] = (issued + TokenLifetime).ToString("R"),
                });
            }
        });

        app.MapGet("/api/Account/UserInfo", (HttpRequest request) =>
        {
            lock (Gate)
            {
                var a = Bearer(request);
                return a == null ? Denied() : Results.Json(new
                {
                    a.Email, a.FirstName, a.LastName, a.CustomerId, HasRegistered = true,
                    a.DiscountTickets, a.FreeTickets, MapBubbleShow = a.ShowPriceBubbleOnMap, a.LoginProvider,
                });
            }
        });

        app.MapPost("/api/NotificationSetting/UpdateNotification", (HttpRequest request, NotificationSettingsRequest r) =>
        {
            lock (Gate)
            {
                var a = Bearer(request);
                if (a == null) return Denied();
                (a.DiscountTickets, a.FreeTickets, a.ShowPriceBubbleOnMap) = (r.DiscountTickets, r.FreeTickets, r.ShowPriceBubbleOnMap);
                return Reply(true, "Notification settings updated");
            }
        });

        app.MapPost("/api/Account/ChangePassword", (HttpRequest request, ChangePasswordRequest r) =>
        {
            lock (Gate)
            {
                var a = Bearer(request);
                if (a == null) return Denied();
                if (!a.CheckPassword(r.OldPassword)) return Reply(false, "Incorrect password.");
                var problem = CheckNewPassword(r.NewPassword) ?? (r.NewPassword != r.ConfirmPassword ? "The new password and confirmation password do not match." : null);
                if (problem != null) return Reply(false, problem);
                a.SetPassword(r.NewPassword);
                return Reply(true, "Your password has been changed successfully.");
            }
        });

        app.MapPost("/api/Account/ForgotPassword", (ForgotPasswordRequest r) =>
        {
            lock (Gate)
            {
                var a = FindByEmail(r.Email);
                if (a == null) return Reply(false, "Email is not registered");
                var code = RandomNumberGenerator.GetInt32(1000000).ToString("D6");
                var reset = new PasswordReset(++resetCounter, a.Email, code, DateTime.UtcNow.AddMinutes(30));
                PasswordResets[reset.ResetId] = reset;
                Outbox.Add(new OtpMail(a.Email, code, reset.ResetId, DateTime.UtcNow));
                // Nothing is mailed here: the code is only kept in Outbox and printed to the
                // console, though the reply says it was sent.
                Console.WriteLine($"[outbox] to {a.Email}: your password reset code is {code}");
                return Reply(true, "A reset code has been sent to your email", 200, ("ResetId", reset.ResetId));
            }
        });

        app.MapPost("/api/Account/ResetPassword", (ResetPasswordRequest r) =>
        {
            lock (Gate)
            {
                if (!PasswordResets.TryGetValue(r.ResetOtpId, out var reset) || !string.Equals(reset.Email, r.Email, StringComparison.OrdinalIgnoreCase))
                    return Reply(false, "Invalid reset request");
                if (reset.Used || reset.Expires < DateTime.UtcNow) return Reply(false, "The reset code has already been used or has expired");
                if (r.OTP != EncryptOtp(reset.Code)) return Reply(false, "The reset code is incorrect");
                var problem = CheckNewPassword(r.NewPassword);
                if (problem != null) return Reply(false, problem);
                FindByEmail(reset.Email).SetPassword(r.NewPassword);
                reset.Used = true;
                return Reply(true, "Your password has been reset");
            }
        });
    }

    /// <summary>The app's Helpers.CryptoEngine.Encrypt: 3DES-ECB, PKCS7, key UTF-8 "PLACEHOLDER_KEY!", Base64.</summary>
    public static string EncryptOtp(string text)
    {
        using var des = TripleDES.Create();
        (des.Key, des.Mode, des.Padding) = (Encoding.UTF8.GetBytes("PLACEHOLDER_KEY!"), CipherMode.ECB, PaddingMode.PKCS7);
        var bytes = Encoding.UTF8.GetBytes(text ?? "");
        return Convert.ToBase64String(des.CreateEncryptor().TransformFinalBlock(bytes, 0, bytes.Length));
    }

    static Account FindByEmail(string email) => string.IsNullOrEmpty(email) ? null :
        Accounts.Values.FirstOrDefault(a => string.Equals(a.Email, email, StringComparison.OrdinalIgnoreCase));

    static string CheckNewPassword(string password) =>
        string.IsNullOrEmpty(password) || password.Length < 5 ? "The password must be at least 5 characters long." : null;

    static string CheckRegistration(RegistrationRequest r)
    {
        if (string.IsNullOrWhiteSpace(r.Email) || !System.Text.RegularExpressions.Regex.IsMatch(r.Email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$")) return "A valid email is required";
        if (string.IsNullOrWhiteSpace(r.FirstName)) return "First name is required";
        return CheckNewPassword(r.Password) ?? (r.Password != r.ConfirmPassword ? "The password and confirmation password do not match." : null);
    }

    static Account NewAccount(RegistrationRequest r, string userName)
    {
        var a = new Account
        {
            UserName = userName, Email = r.Email, FirstName = r.FirstName, LastName = r.LastName, StateName = r.StateName,
            CustomerId = NewCustomerId(), DeviceId = r.DeviceID, DeviceToken = r.DeviceToken, Platform = r.Platform,
            DiscountTickets = r.DiscountTickets, FreeTickets = r.FreeTickets, ShowPriceBubbleOnMap = r.ShowPriceBubbleOnMap,
        };
        a.SetPassword(r.Password);
        return a;
    }

    static string NewCustomerId() => "C" + ++customerCounter;

    /// <summary>The account of the request's valid bearer token, or null.</summary>
    static Account Bearer(HttpRequest request)
    {
        var header = request.Headers.Authorization.ToString();
        if (!header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase)) return null;
        return BearerTokens.TryGetValue(header[7..].Trim(), out var t) && t.Expires > DateTime.UtcNow && Accounts.TryGetValue(t.UserName, out var a) ? a : null;
    }

    static IResult Denied() => Reply(false, "Authorization has been denied for this request.", 401);
}
