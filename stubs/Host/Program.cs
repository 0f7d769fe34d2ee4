// The host program: does Android's part for the app and no more. It starts the stand-in server in-process (or shares
// the one that already answers at the app's address, as a second phone does), installs
// and launches the app's launcher activity (with a link, extras or an action from the arguments), shows the screen
// as text and reads from standard input what a user, the OS or Firebase would deliver.
//   dotnet run --project stubs/Host [-- --link URL] [--extra key=value]... [--action ACTION] [--manual-alerts]
using System.Text.RegularExpressions;
using Android.Host;

static bool Answers(string url)
{
    try { using var http = new HttpClient { Timeout = TimeSpan.FromSeconds(2) }; http.GetAsync(url).Wait(); return true; }
    catch { return false; }
}
string Arg(string name) => args.SkipWhile(a => a != name).Skip(1).FirstOrDefault();
var extras = args.Select((a, i) => a == "--extra" && i + 1 < args.Length ? args[i + 1].Split('=', 2) : null)
    .Where(kv => kv != null).Select(kv => new KeyValuePair<string, string>(kv[0], kv.ElementAtOrDefault(1) ?? ""));
FormsPlatform.AutoAnswer = !args.Contains("--manual-alerts");

using var server = Answers(StubServer.Server.DefaultUrl) ? null : StubServer.Server.Start();
var phone = Phone.Start(Phone.LaunchIntent(Arg("--action"), Arg("--link"), extras));
int seenLog = 0, seenCrashes = 0;
void Show(string text)
{
    Console.WriteLine(text);
    foreach (var line in phone.AlertLog.Skip(seenLog)) Console.WriteLine("(alert answered) " + line);
    foreach (var e in phone.Crashes.Skip(seenCrashes)) Console.WriteLine("(crash) " + e.GetType().Name + ": " + e.Message);
    seenLog = phone.AlertLog.Count; seenCrashes = phone.Crashes.Count;
}
Show(phone.ScreenText());
Console.WriteLine("Commands: tap TEXT | type ENTRY TEXT | submit ENTRY | pick PICKER OPTION | toggle N | date N YYYY-MM-DD | back | stop | resume | launch |"
    + " fcm key=value ... | alarm [all] | notifications | notify N | alerts | started | screen | quit  (quote names with spaces)");

for (string line; (line = Console.ReadLine()) != null;)
{
    var words = Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value).ToList();
    if (words.Count == 0) continue;
    string rest(int from) => string.Join(" ", words.Skip(from));
    try
    {
        switch (words[0].ToLowerInvariant())
        {
            case "quit": case "exit": return;
            case "tap": phone.Tap(rest(1)); break;
            case "type": phone.Type(words[1], rest(2)); break;
            case "submit": phone.Submit(rest(1)); break;
            case "pick": phone.Pick(words[1], rest(2)); break;
            case "toggle": phone.Toggle(int.Parse(words[1])); break;
            case "date": phone.PickDate(int.Parse(words[1]), DateTime.Parse(words[2])); break;
            case "back": phone.Back(); break;
            case "stop": phone.Stop(); break;
            case "resume": phone.Resume(); break;
            case "launch": phone.Launch(); break;
            case "fcm":
                phone.Fcm(Regex.Matches(line.Substring(3), @"(\S+?)=(.*?)(?=\s+\S+?=|$)").Select(m => new KeyValuePair<string, string>(m.Groups[1].Value, m.Groups[2].Value)));
                break;
            case "alarm": Console.WriteLine($"{phone.FireAlarms(words.ElementAtOrDefault(1) == "all")} alarm(s) fired"); break;
            case "notify": case "tapnotification": phone.TapNotification(int.Parse(words[1])); break;
            case "notifications":
                var posted = phone.Notifications;
                for (int i = 0; i < posted.Count; i++) Console.WriteLine($"{i}: {posted[i]}");
                foreach (var a in phone.Alarms) Console.WriteLine($"alarm at {a.TriggerAt:T}: {a.Operation.Intent}");
                continue;
            case "alerts": phone.AlertLog.ForEach(Console.WriteLine); continue;
            case "started": phone.StartedActivities.ForEach(i => Console.WriteLine(i)); continue;
            case "screen": break;
            default: Console.WriteLine("Unknown command."); continue;
        }
        Show(phone.ScreenText());
    }
    catch (Exception e) { Console.WriteLine(e.Message); }
}
