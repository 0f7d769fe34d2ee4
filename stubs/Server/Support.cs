// Stand-in for the support part of the app's own web API: app-version check, app instruction images,
// best-price-guarantee claims, error logs sent by the app.
namespace StubServer;

public record BestPriceClaim(string DeviceId, string EventName, string EventVenue, DateTime EventDate, TimeSpan EventTime,
    string EventSection, string EventRow, int Quantity, string CompetitorsName, string CompetitorsPrice, DateTime SystemDate,
    string GiftCardStattus);
public record LogDetails(string ErrorLocation, string ErrorMessage);
public record LogDevice(string Device, string Manufacturer, string DeviceName, string Version, string Platform, string Idiom, string DeviceType);
public record LogRequest(LogDetails LogDetails, LogDevice DeviceDetails);

public static partial class Server
{
    /// <summary>Newest app version (older ones get "Informative") and oldest still allowed (older ones get "ServerError").</summary>
    public static string LatestAppVersion = Environment.GetEnvironmentVariable("APP_LATEST_VERSION") ?? "1.0.0";
    public static string MinimumAppVersion = Environment.GetEnvironmentVariable("APP_MINIMUM_VERSION") ?? "1.0.0";
    public static readonly List<BestPriceClaim> Claims = new();
    public static readonly List<LogRequest> Logs = new();

    public static void MapSupportApi(this WebApplication app)
    {
        app.MapGet("/api/AppVersion/CheckVersion", (string currentVersion, string platform) =>
        {
            var current = ParseVersion(currentVersion);
            if (current == null) return Results.Json(new { Status = "ServerError", Message = "Unknown app version" }, statusCode: 400);
            return current < ParseVersion(MinimumAppVersion) ? Results.Json(new { Status = "ServerError", Message = $"Version {MinimumAppVersion} or newer is required" })
                : current < ParseVersion(LatestAppVersion) ? Results.Json(new { Status = "Informative", Message = $"Version {LatestAppVersion} is available" })
                : Results.Json(new { Status = "Success", Message = "The app is up to date" });
        });

        app.MapGet("/api/AppInstruction/AppInstructionImages", () =>
            Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "images"), "*.png").Order()
                .Select((file, i) => new { ImageId = i + 1, ImageSource = Convert.ToBase64String(File.ReadAllBytes(file)) }));

        app.MapPost("/api/BestPriceGaurntee/AddBestGaurnteeInformation", (BestPriceClaim c) =>
        {
            if (new[] { c.EventName, c.EventVenue, c.EventSection, c.EventRow, c.CompetitorsName, c.CompetitorsPrice }.Any(string.IsNullOrWhiteSpace))
                return Reply(false, "Please fill in all the fields");
            if (c.Quantity <= 0) return Reply(false, "Quantity must be at least 1");
            lock (Gate) Claims.Add(c);
            return Reply(true, "Thank you! Your best price guarantee request has been submitted.");
        });

        app.MapPost("/api/ErrorLog/SaveLogDetails", (LogRequest log) =>
        {
            lock (Gate) Logs.Add(log);
            return Results.Json(log);
        });
    }

    static Version ParseVersion(string text) =>
        Version.TryParse(text != null && !text.Contains('.') ? text + ".0" : text, out var v) ? new Version(v.Major, v.Minor, Math.Max(v.Build, 0), Math.Max(v.Revision, 0)) : null;
}
