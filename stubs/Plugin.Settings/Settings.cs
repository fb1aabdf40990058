// Stand-in for Plugin.Settings (not served by NuGet): written from the app's calls. Values are kept in a
// JSON file, so they survive a restart of the app.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    /// <summary>
    /// Persistent application settings.
    /// </summary>
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue);

        bool GetValueOrDefault(string key, bool defaultValue);

        int GetValueOrDefault(string key, int defaultValue);

        long GetValueOrDefault(string key, long defaultValue);

        double GetValueOrDefault(string key, double defaultValue);

        DateTime GetValueOrDefault(string key, DateTime defaultValue);

        bool AddOrUpdateValue(string key, string value);

        bool AddOrUpdateValue(string key, bool value);

        bool AddOrUpdateValue(string key, int value);

        bool AddOrUpdateValue(string key, long value);

        bool AddOrUpdateValue(string key, double value);

        bool AddOrUpdateValue(string key, DateTime value);
    }
}

namespace Plugin.Settings
{
    /// <summary>
    /// The settings of this device.
    /// </summary>
    public static class CrossSettings
    {
        private static readonly Lazy<ISettings> _current = new Lazy<ISettings>(() => new FileSettings(DefaultPath));

        /// <summary>
        /// The file is named by the environment variable PLUGIN_SETTINGS_FILE, else it lies in the user's data folder.
        /// </summary>
        private static string DefaultPath => Environment.GetEnvironmentVariable("PLUGIN_SETTINGS_FILE")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "VALSAFEN", "settings.json");

        public static ISettings Current => _current.Value;
    }

    /// <summary>
    /// <see cref="ISettings"/> kept as invariant strings in one JSON file, written on every change.
    /// </summary>
    public class FileSettings : ISettings
    {
        private readonly string _path;
        private readonly object _lock = new object();
        private readonly Dictionary<string, string> _values;

        public FileSettings(string path)
        {
            _path = path;
            _values = File.Exists(path)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path)) ?? new Dictionary<string, string>()
                : new Dictionary<string, string>();
        }

        public string GetValueOrDefault(string key, string defaultValue) => Get(key, defaultValue, s => s);

        public bool GetValueOrDefault(string key, bool defaultValue) => Get(key, defaultValue, bool.Parse);

        public int GetValueOrDefault(string key, int defaultValue) => Get(key, defaultValue, s => int.Parse(s, CultureInfo.InvariantCulture));

        public long GetValueOrDefault(string key, long defaultValue) => Get(key, defaultValue, s => long.Parse(s, CultureInfo.InvariantCulture));

        public double GetValueOrDefault(string key, double defaultValue) => Get(key, defaultValue, s => double.Parse(s, CultureInfo.InvariantCulture));

        public DateTime GetValueOrDefault(string key, DateTime defaultValue) => Get(key, defaultValue, s => DateTime.Parse(s, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind));

        public bool AddOrUpdateValue(string key, string value) => Set(key, value);

        public bool AddOrUpdateValue(string key, bool value) => Set(key, value.ToString());

        public bool AddOrUpdateValue(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));

        public bool AddOrUpdateValue(string key, long value) => Set(key, value.ToString(CultureInfo.InvariantCulture));

        public bool AddOrUpdateValue(string key, double value) => Set(key, value.ToString("R", CultureInfo.InvariantCulture));

        /// <summary>
        /// Here a DateTime is stored in the round-trip "O" format and read back with its own Kind,
        /// whether local, UTC or unspecified. Plugin.Settings instead stores it as UTC ticks and
        /// always gives it back as UTC.
        /// </summary>
        public bool AddOrUpdateValue(string key, DateTime value) => Set(key, value.ToString("O", CultureInfo.InvariantCulture));

        private T Get<T>(string key, T defaultValue, Func<string, T> parse)
        {
            lock (_lock)
            {
                return _values.TryGetValue(key, out var value) && value != null ? parse(value) : defaultValue;
            }
        }

        private bool Set(string key, string value)
        {
            lock (_lock)
            {
                _values[key] = value;
                Save();
                return true;
            }
        }

        private void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_path)));
            File.WriteAllText(_path, JsonConvert.SerializeObject(_values, Formatting.Indented));
        }
    }
}
