// Stand-in for Firebase Cloud Messaging's legacy HTTP endpoints (instance-id topic relations, device info, /fcm/send)
// as FirebaseCloudMessaging's FCMClient calls them. Keeps its own token -> topics state and records each delivered message per token.
using System.Text.Json;
using System.Text.Json.Nodes;

namespace StubServer;

public record FcmDelivery(string MessageId, string Token, string Target, JsonNode Notification);

public static partial class Server
{
    /// <summary>Server key accepted in "Authorization: key =KEY" (env FCM_SERVER_KEY).</summary>
    public static string FcmServerKey = Environment.GetEnvironmentVariable("FCM_SERVER_KEY") ?? "stand-in-server-key";

    /// <summary>Device token -> subscribed topics with the date each was added.</summary>
    public static readonly Dictionary<string, SortedDictionary<string, DateTime>> FcmTopics = new();

    /// <summary>Device token -> messages delivered to it, oldest first.</summary>
    public static readonly Dictionary<string, List<FcmDelivery>> FcmInbox = new();

    static long fcmCounter;

    public static void MapFcm(this WebApplication app)
    {
        app.UseWhen(ctx => ctx.Request.Path.StartsWithSegments("/iid") || ctx.Request.Path.StartsWithSegments("/fcm"), fcm => fcm.Use((ctx, next) =>
            ctx.Request.Headers.Authorization.ToString().Replace(" ", "") == "key=" + FcmServerKey ? next() : Results.Text("Unauthorized", statusCode: 401).ExecuteAsync(ctx)));

        // Any token string is accepted here and the topic is stored for it. The Instance ID
        // service instead rejects a token it did not issue.
        app.MapPost("/iid/v1/{token}/rel/topics/{topic}", (string token, string topic) =>
        {
            lock (Gate) Subscriptions(token).TryAdd(topic, DateTime.UtcNow);
            return Results.Json(new { });
        });

        app.MapDelete("/iid/v1/{token}/rel/topics/{topic}", (string token, string topic) =>
        {
            lock (Gate) if (FcmTopics.TryGetValue(token, out var topics)) topics.Remove(topic);
            return Results.Json(new { });
        });

        // Every token, even one never subscribed, gets the same fixed application, sender and
        // ANDROID platform here. The Instance ID service reports the values the token was
        // registered with.
        app.MapGet("/iid/v1/info/{token}", (string token, bool? details) =>
        {
            var info = new JsonObject { ["application"] = "com.ZallaNix.eventPrice", ["authorizedEntity"] = "stand-in-sender", ["platform"] = "ANDROID" };
            if (details == true)
                lock (Gate)
                    info["rel"] = new JsonObject { ["topics"] = new JsonObject((FcmTopics.GetValueOrDefault(token) ?? new()).Select(t =>
                        KeyValuePair.Create(t.Key, (JsonNode)new JsonObject { ["addDate"] = t.Value.ToString("yyyy-MM-dd") }))) };
            return Results.Json(info);
        });

        app.MapPost("/fcm/send", (JsonElement? body) =>
        {
            var msg = body ?? default;
            var notification = JsonNode.Parse(msg.Prop("notification").ValueKind == JsonValueKind.Undefined ? "null" : msg.Prop("notification").GetRawText());
            var condition = msg.Str("condition");
            var to = msg.Str("to");
            if (to != null && to.StartsWith("/topics/")) condition = $"'{to[8..]}' in topics";
            lock (Gate)
            {
                if (condition != null)
                {
                    Func<ICollection<string>, bool> test;
                    // A condition naming any number of topics is accepted here, while FCM rejects
                    // a condition with more than five topics.
                    try { test = FcmCondition.Parse(condition); }
                    catch (FormatException e) { return Results.Json(new { error = "InvalidParameters: " + e.Message }, statusCode: 400); }
                    var id = ++fcmCounter;
                    foreach (var (token, topics) in FcmTopics)
                        if (test(topics.Keys)) Deliver(token, $"0:{id}", condition, notification);
                    return Results.Json(new { message_id = id });
                }
                var tokens = msg.Prop("registration_ids") is { ValueKind: JsonValueKind.Array } ids
                    ? ids.EnumerateArray().Select(t => t.ValueKind == JsonValueKind.String ? t.GetString() : null).ToList()
                    : to != null ? new List<string> { to } : null;
                if (tokens == null || tokens.Count == 0) return Results.Json(new { error = "MissingRegistration" }, statusCode: 400);
                var multicast = ++fcmCounter;
                var results = new List<object>();
                var ok = 0;
                foreach (var t in tokens)
                {
                    // Any non-blank token without whitespace counts as a success here. FCM instead
                    // reports a token it does not know with an error such as NotRegistered.
                    if (string.IsNullOrWhiteSpace(t) || t.Any(char.IsWhiteSpace)) { results.Add(new { error = "InvalidRegistration" }); continue; }
                    var mid = $"0:{multicast}%{++fcmCounter}";
                    Deliver(t, mid, "token", notification);
                    results.Add(new { message_id = mid });
                    ok++;
                }
                // canonical_ids is always 0 here, while FCM counts the results that carry a newer
                // registration_id.
                return Results.Json(new { multicast_id = multicast, success = ok, failure = results.Count - ok, canonical_ids = 0, results });
            }
        });
    }

    static SortedDictionary<string, DateTime> Subscriptions(string token) =>
        FcmTopics.TryGetValue(token, out var s) ? s : FcmTopics[token] = new();

    static void Deliver(string token, string id, string target, JsonNode notification)
    {
        if (!FcmInbox.TryGetValue(token, out var list)) FcmInbox[token] = list = new List<FcmDelivery>();
        list.Add(new FcmDelivery(id, token, target, notification?.DeepClone()));
    }
}

/// <summary>Topic condition such as "'a' in topics || ('b' in topics &amp;&amp; 'c' in topics)".</summary>
static class FcmCondition
{
    public static Func<ICollection<string>, bool> Parse(string text)
    {
        int pos = 0;
        var result = Or(text, ref pos);
        Skip(text, ref pos);
        if (pos != text.Length) throw new FormatException($"unexpected '{text[pos..]}'");
        return result;
    }

    static Func<ICollection<string>, bool> Or(string s, ref int p)
    {
        var left = And(s, ref p);
        while (Eat(s, ref p, "||")) { var l = left; var r = And(s, ref p); left = t => l(t) || r(t); }
        return left;
    }

    static Func<ICollection<string>, bool> And(string s, ref int p)
    {
        var left = Term(s, ref p);
        while (Eat(s, ref p, "&&")) { var l = left; var r = Term(s, ref p); left = t => l(t) && r(t); }
        return left;
    }

    static Func<ICollection<string>, bool> Term(string s, ref int p)
    {
        if (Eat(s, ref p, "("))
        {
            var inner = Or(s, ref p);
            if (!Eat(s, ref p, ")")) throw new FormatException("missing ')'");
            return inner;
        }
        Skip(s, ref p);
        if (p >= s.Length || (s[p] != '\'' && s[p] != '"')) throw new FormatException("topic name expected");
        var end = s.IndexOf(s[p], p + 1);
        if (end < 0) throw new FormatException("unclosed topic name");
        var topic = s[(p + 1)..end];
        p = end + 1;
        if (!Eat(s, ref p, "in") || !Eat(s, ref p, "topics")) throw new FormatException("'in topics' expected");
        return t => t.Contains(topic);
    }

    static bool Eat(string s, ref int p, string word)
    {
        Skip(s, ref p);
        if (string.CompareOrdinal(s, p, word, 0, word.Length) != 0) return false;
        p += word.Length;
        return true;
    }

    static void Skip(string s, ref int p) { while (p < s.Length && char.IsWhiteSpace(s[p])) p++; }
}
