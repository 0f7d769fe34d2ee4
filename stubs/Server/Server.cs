// Stand-in for the web servers the app and the FCM library talk to (the app's own web API, the ticket catalog,
// Firebase Cloud Messaging's legacy HTTP endpoints), on loopback. This file: start-up, shared helpers.
using System.Text.Json;
using System.Text.RegularExpressions;

namespace StubServer;

public static partial class Server
{
    public const string DefaultUrl = "http://127.0.0.1:5080";

    /// <summary>Lock for all in-memory state of the server.</summary>
    public static readonly object Gate = new();

    public static void Main(string[] args)
    {
        using var running = Run(args);
        Console.WriteLine($"Stand-in server listening on {string.Join(", ", running.App.Urls)} (Ctrl+C stops it)");
        running.App.WaitForShutdown();
    }

    /// <summary>Starts the server in-process; dispose the result to stop it.</summary>
    public static Running Start() => Run(new[] { "--urls", DefaultUrl });

    static Running Run(string[] args)
    {
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
        if (string.IsNullOrEmpty(builder.Configuration["urls"])) builder.WebHost.UseUrls(DefaultUrl);
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
        var app = builder.Build();
        // The app builds ServiceURL + "/Token", so paths can arrive as "//Token".
        app.Use((ctx, next) => { ctx.Request.Path = new PathString(Regex.Replace(ctx.Request.Path.Value ?? "", "/{2,}", "/")); return next(); });
        app.UseRouting();
        app.MapFcm();
        app.MapAccountApi();
        app.MapRewardsApi();
        app.MapDeviceApi();
        app.MapSupportApi();
        app.MapCatalog();
        app.Start();
        return new Running(app);
    }

    public sealed class Running : IDisposable
    {
        public WebApplication App { get; }
        internal Running(WebApplication app) => App = app;
        public void Dispose() { App.StopAsync().GetAwaiter().GetResult(); ((IDisposable)App).Dispose(); }
    }

    /// <summary>The app's ResponseMessage shape {ErrorCode, ErrorMessage, IsValid}, plus extra fields.</summary>
    static IResult Reply(bool ok, string message, int status = 200, params (string Name, object Value)[] extra)
    {
        var body = new Dictionary<string, object> { ["ErrorCode"] = ok ? 200 : status == 200 ? 400 : status, ["ErrorMessage"] = message, ["IsValid"] = ok };
        foreach (var (name, value) in extra) body[name] = value;
        return Results.Json(body, statusCode: status);
    }

    static JsonElement Prop(this JsonElement e, string name) =>
        e.ValueKind == JsonValueKind.Object && e.TryGetProperty(name, out var v) ? v : default;

    static string Str(this JsonElement e, string name) =>
        e.Prop(name) is { ValueKind: JsonValueKind.String } v ? v.GetString() : null;
}
