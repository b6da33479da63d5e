// Stand-in for the Xam.Plugins.Settings package (Plugin.Settings), which no registry here serves.
// Holds only what SessionSettings calls. Values are kept in settings.json in the folder that the
// MEALPREORDER_DEVICE_DATA environment variable names, so they survive a restart as on the phone.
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
        bool AddOrUpdateValue(string key, string value);
        bool AddOrUpdateValue(string key, bool value);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new FileSettings();
    }

    internal class FileSettings : ISettings
    {
        private readonly object _lock = new object();
        // The app reads some settings every few milliseconds, so each file is read once and then
        // kept in memory; every change is written through to the file.
        private readonly Dictionary<string, Dictionary<string, string>> _loaded = new Dictionary<string, Dictionary<string, string>>();

        private static string FilePath
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("MEALPREORDER_DEVICE_DATA");
                if (string.IsNullOrEmpty(folder))
                    folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".mealpreorder-device");
                Directory.CreateDirectory(folder);
                return Path.Combine(folder, "settings.json");
            }
        }

        private Dictionary<string, string> Load()
        {
            string path = FilePath;
            if (!_loaded.TryGetValue(path, out var values))
            {
                values = File.Exists(path) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path)) : null;
                _loaded[path] = values = values ?? new Dictionary<string, string>();
            }
            return values;
        }

        private string Get(string key)
        {
            lock (_lock)
            {
                return Load().TryGetValue(key, out string value) ? value : null;
            }
        }

        private bool Set(string key, string value)
        {
            lock (_lock)
            {
                var values = Load();
                if (value == null)
                    values.Remove(key);
                else
                    values[key] = value;
                // Written beside the file and then moved over it, as the phone's preferences are, so an
                // app stopped part way through a write keeps its last saved settings.
                string path = FilePath, saving = path + ".saving";
                File.WriteAllText(saving, JsonConvert.SerializeObject(values, Formatting.Indented));
                if (File.Exists(path))
                    File.Replace(saving, path, null);
                else
                    File.Move(saving, path);
                return true;
            }
        }

        public string GetValueOrDefault(string key, string defaultValue) => Get(key) ?? defaultValue;

        public bool GetValueOrDefault(string key, bool defaultValue) => bool.TryParse(Get(key), out bool value) ? value : defaultValue;

        public bool AddOrUpdateValue(string key, string value) => Set(key, value);

        public bool AddOrUpdateValue(string key, bool value) => Set(key, value.ToString());
    }
}
