// Stand-in for the per-device part of the app's own web API: push-notification tracking (opened/converted),
// geo location, recent search history.
namespace StubServer;

public record TrackingEvent(string Kind, string DeviceId, int BunchId, int Status, DateTime At);
public record DeviceLocation(string LatLog, string StateName);
public record SearchEntry(string EventName, DateTime SearchDate);

public record TrackingRequest(int TrackingStatus, string DeviceId, int NotificaionBunchId);
public record LocationRequest(string LatLog, string StateName, string DeviceId);
public record SearchHistoryRequest(List<SearchEntry> History, string DeviceId);

public static partial class Server
{
    /// <summary>Taps on push notifications: Kind "PromoCode" or "Other"; Status 1 opened, 2 converted.</summary>
    public static readonly List<TrackingEvent> Tracking = new();
    public static readonly Dictionary<string, DeviceLocation> Locations = new();
    public static readonly Dictionary<string, List<SearchEntry>> SearchHistory = new();

    public static void MapDeviceApi(this WebApplication app)
    {
        app.MapPost("/api/Notification/TrackingPromoCodeNotification", (TrackingRequest r) => Track("PromoCode", r));
        app.MapPost("/api/Notification/TrackingOtherNotification", (TrackingRequest r) => Track("Other", r));

        app.MapPost("/api/Account/UpdateGeoLocation", (LocationRequest r) =>
        {
            if (string.IsNullOrWhiteSpace(r.DeviceId) || string.IsNullOrWhiteSpace(r.LatLog)) return Reply(false, "DeviceId and location are required");
            lock (Gate) Locations[r.DeviceId] = new DeviceLocation(r.LatLog, r.StateName);
            return Reply(true, "Location updated");
        });

        app.MapPost("/api/SearchHistory/SaveRecentSearchEvents", (SearchHistoryRequest r) =>
        {
            if (string.IsNullOrWhiteSpace(r.DeviceId)) return Reply(false, "DeviceId is required");
            lock (Gate)
            {
                if (!SearchHistory.TryGetValue(r.DeviceId, out var list)) SearchHistory[r.DeviceId] = list = new();
                foreach (var e in r.History ?? new())
                    if (!string.IsNullOrWhiteSpace(e.EventName))
                    {
                        list.RemoveAll(x => string.Equals(x.EventName, e.EventName, StringComparison.OrdinalIgnoreCase));
                        list.Add(e);
                    }
            }
            return Reply(true, "Search history saved");
        });

        // The app posts the text "DeviceId=..." labelled as JSON; only the query string is read.
        app.MapPost("/api/SearchHistory/DeleteRecentlySearchEvents", (string DeviceId) =>
        {
            if (string.IsNullOrWhiteSpace(DeviceId)) return Reply(false, "DeviceId is required");
            lock (Gate) SearchHistory.Remove(DeviceId);
            return Reply(true, "Search history deleted");
        });
    }

    static IResult Track(string kind, TrackingRequest r)
    {
        if (string.IsNullOrWhiteSpace(r.DeviceId) || r.TrackingStatus is not (1 or 2)) return Reply(false, "DeviceId and a tracking status of 1 or 2 are required");
        lock (Gate) Tracking.Add(new TrackingEvent(kind, r.DeviceId, r.NotificaionBunchId, r.TrackingStatus, DateTime.UtcNow));
        return Reply(true, "Tracking saved");
    }
}
