// Stand-in for Plugin.Settings: a key/value store persisted as a JSON file, so values outlive a run of the app.
// File: %LOCALAPPDATA%/DalneDor/settings.json (on Linux ~/.local/share/DalneDor/settings.json), or env DALNEDOR_SETTINGS.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue);
        bool GetValueOrDefault(string key, bool defaultValue);
        int GetValueOrDefault(string key, int defaultValue);
        bool AddOrUpdateValue(string key, string value);
        bool AddOrUpdateValue(string key, bool value);
        bool AddOrUpdateValue(string key, int value);
    }
}

namespace Plugin.Settings
{
    public class SettingsImplementation : ISettings
    {
        readonly object gate = new object();

        public static string FilePath =>
            Environment.GetEnvironmentVariable("DALNEDOR_SETTINGS") is string path && path.Length > 0 ? path
            : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "DalneDor", "settings.json");

        static Dictionary<string, string> Load(string path)
        {
            return File.Exists(path)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path)) ?? new Dictionary<string, string>()
                : new Dictionary<string, string>();
        }

        string Get(string key)
        {
            lock (gate)
                return Load(FilePath).TryGetValue(key, out var value) ? value : null;
        }

        bool Set(string key, string value)
        {
            lock (gate)
            {
                var path = FilePath;
                var values = Load(path);
                values[key] = value;
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
                File.WriteAllText(path, JsonConvert.SerializeObject(values, Formatting.Indented));
                return true;
            }
        }

        /// <summary>
        /// Every value is stored as a string, so the bool and int reads parse it and give the
        /// default when it does not parse, where Plugin.Settings keeps typed values in the
        /// platform's store.
        /// </summary>
        public string GetValueOrDefault(string key, string defaultValue) => Get(key) ?? defaultValue;

        public bool GetValueOrDefault(string key, bool defaultValue) => bool.TryParse(Get(key), out var value) ? value : defaultValue;

        public int GetValueOrDefault(string key, int defaultValue) => int.TryParse(Get(key), out var value) ? value : defaultValue;

        public bool AddOrUpdateValue(string key, string value) => Set(key, value);

        public bool AddOrUpdateValue(string key, bool value) => Set(key, value.ToString());

        public bool AddOrUpdateValue(string key, int value) => Set(key, value.ToString());
    }

    public static class CrossSettings
    {
        public static ISettings Current { get; } = new SettingsImplementation();
    }
}
