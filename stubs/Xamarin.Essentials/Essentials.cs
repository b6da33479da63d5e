// Stand-in for Xamarin.Essentials. NuGet serves it, but its netstandard build throws on every device
// call, so this assembly of that name holds just what the app calls, working on this machine:
// secure storage and version tracking are files in the folder that the MEALPREORDER_DEVICE_DATA
// environment variable names; Launcher and Email hand what the phone would open to the device
// stand-in's screen through Platform.Opened.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        /// <summary>What the phone would open (a link, a mail draft), as text for the device's screen.</summary>
        public static event Action<string> Opened;

        /// <summary>Called by the device at each start, as the Android head calls Platform.Init: it
        /// gives the installed package's version and build and records this launch.</summary>
        public static void Init(string versionString, string buildString)
        {
            VersionTracking.Launch(versionString, buildString);
        }

        internal static void Open(string text) => Opened?.Invoke(text);

        internal static string DataFile(string name)
        {
            string folder = Environment.GetEnvironmentVariable("MEALPREORDER_DEVICE_DATA");
            if (string.IsNullOrEmpty(folder))
                folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".mealpreorder-device");
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, name);
        }

        internal static T Read<T>(string name) where T : class, new()
        {
            string path = DataFile(name);
            return (File.Exists(path) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(path)) : null) ?? new T();
        }

        internal static void Write(string name, object value) => File.WriteAllText(DataFile(name), JsonConvert.SerializeObject(value, Formatting.Indented));
    }

    public static class VersionTracking
    {
        private class Launches
        {
            public List<string> Versions { get; set; } = new List<string>();
            public List<string> Builds { get; set; } = new List<string>();
        }

        public static bool IsFirstLaunchEver { get; private set; }
        public static bool IsFirstLaunchForCurrentVersion { get; private set; }
        public static bool IsFirstLaunchForCurrentBuild { get; private set; }
        public static string CurrentVersion { get; private set; } = "";

        internal static void Launch(string versionString, string buildString)
        {
            var launches = Platform.Read<Launches>("versiontracking.json");
            CurrentVersion = versionString;
            IsFirstLaunchEver = launches.Versions.Count == 0;
            IsFirstLaunchForCurrentVersion = !launches.Versions.Contains(versionString);
            IsFirstLaunchForCurrentBuild = !launches.Builds.Contains(buildString);
            if (IsFirstLaunchForCurrentVersion)
                launches.Versions.Add(versionString);
            if (IsFirstLaunchForCurrentBuild)
                launches.Builds.Add(buildString);
            Platform.Write("versiontracking.json", launches);
        }

        public static void Track()
        {
        }
    }

    /// <summary>
    /// This stub writes the values unencrypted to a JSON file, whereas Xamarin.Essentials encrypts
    /// them through the Android keystore.
    /// </summary>
    public static class SecureStorage
    {
        private static readonly object _lock = new object();

        public static Task<string> GetAsync(string key)
        {
            lock (_lock)
            {
                Platform.Read<Dictionary<string, string>>("securestorage.json").TryGetValue(key, out string value);
                return Task.FromResult(value);
            }
        }

        public static Task SetAsync(string key, string value)
        {
            if (value == null)
                throw new ArgumentNullException(nameof(value));
            lock (_lock)
            {
                var values = Platform.Read<Dictionary<string, string>>("securestorage.json");
                values[key] = value;
                Platform.Write("securestorage.json", values);
            }
            return Task.CompletedTask;
        }

        public static bool Remove(string key)
        {
            lock (_lock)
            {
                var values = Platform.Read<Dictionary<string, string>>("securestorage.json");
                bool removed = values.Remove(key);
                Platform.Write("securestorage.json", values);
                return removed;
            }
        }

        public static void RemoveAll()
        {
            lock (_lock)
            {
                Platform.Write("securestorage.json", new Dictionary<string, string>());
            }
        }
    }

    public enum NetworkAccess
    {
        Unknown = 0,
        None = 1,
        Local = 2,
        ConstrainedInternet = 3,
        Internet = 4
    }

    /// <summary>
    /// When no network is available, this stub reports Local, whereas Xamarin.Essentials reports
    /// None, so this stub never gives None.
    /// </summary>
    public static class Connectivity
    {
        /// <summary>The device stand-in is on this machine's network, which serves the app's backend.</summary>
        public static NetworkAccess NetworkAccess =>
            System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable() ? NetworkAccess.Internet : NetworkAccess.Local;
    }

    public readonly struct DevicePlatform : IEquatable<DevicePlatform>
    {
        private readonly string _name;

        private DevicePlatform(string name) => _name = name;

        public static DevicePlatform Android { get; } = new DevicePlatform("Android");
        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");

        public bool Equals(DevicePlatform other) => _name == other._name;
        public override bool Equals(object obj) => obj is DevicePlatform other && Equals(other);
        public override int GetHashCode() => _name == null ? 0 : _name.GetHashCode();
        public override string ToString() => _name ?? "";
        public static bool operator ==(DevicePlatform left, DevicePlatform right) => left.Equals(right);
        public static bool operator !=(DevicePlatform left, DevicePlatform right) => !left.Equals(right);
    }

    public readonly struct DeviceIdiom
    {
        private readonly string _name;

        private DeviceIdiom(string name) => _name = name;

        public static DeviceIdiom Phone { get; } = new DeviceIdiom("Phone");

        public override string ToString() => _name ?? "";
    }

    public enum DeviceType
    {
        Unknown = 0,
        Physical = 1,
        Virtual = 2
    }

    /// <summary>The device stand-in: an Android phone that is a virtual device on this machine.</summary>
    public static class DeviceInfo
    {
        public static string Model => "Device stand-in";
        public static string Manufacturer => "MealPreOrder";
        public static string Name => Environment.MachineName;
        /// <summary>
        /// This stub gives the operating system version of this machine, not the Android version
        /// the phone would report.
        /// </summary>
        public static string VersionString => Environment.OSVersion.VersionString;
        public static DevicePlatform Platform => DevicePlatform.Android;
        public static DeviceIdiom Idiom => DeviceIdiom.Phone;
        public static DeviceType DeviceType => DeviceType.Virtual;
    }

    public readonly struct DisplayInfo
    {
        public DisplayInfo(double width, double height, double density)
        {
            Width = width;
            Height = height;
            Density = density;
        }

        public double Width { get; }
        public double Height { get; }
        public double Density { get; }
    }

    public class DisplayInfoChangedEventArgs : EventArgs
    {
        public DisplayInfoChangedEventArgs(DisplayInfo displayInfo) => DisplayInfo = displayInfo;

        public DisplayInfo DisplayInfo { get; }
    }

    public static class DeviceDisplay
    {
        /// <summary>
        /// This stub starts with a fixed 1080 by 2340 screen at density 3, whereas
        /// Xamarin.Essentials reads the real display.
        /// </summary>
        private static DisplayInfo _mainDisplayInfo = new DisplayInfo(1080, 2340, 3);

        public static event EventHandler<DisplayInfoChangedEventArgs> MainDisplayInfoChanged;

        /// <summary>The device sets it when its screen turns; the change is raised as on the phone.</summary>
        public static DisplayInfo MainDisplayInfo
        {
            get => _mainDisplayInfo;
            // Only this stub has a setter; in Xamarin.Essentials the property is read-only and the
            // platform raises the change event.
            set
            {
                _mainDisplayInfo = value;
                MainDisplayInfoChanged?.Invoke(null, new DisplayInfoChangedEventArgs(value));
            }
        }
    }

    public static class Launcher
    {
        public static Task OpenAsync(string uri) => OpenAsync(new Uri(uri));

        public static Task OpenAsync(Uri uri)
        {
            Platform.Open("Opens: " + uri.AbsoluteUri);
            return Task.CompletedTask;
        }
    }

    public class EmailMessage
    {
        public string Subject { get; set; }
        public string Body { get; set; }
        public List<string> To { get; set; } = new List<string>();
    }

    public static class Email
    {
        /// <summary>
        /// This stub opens no mail app and only raises Platform.Opened, so it never throws
        /// FeatureNotSupportedException as Xamarin.Essentials does when composing is not supported.
        /// </summary>
        public static Task ComposeAsync(EmailMessage message)
        {
            Platform.Open("Mail draft:" + Environment.NewLine
                + "To: " + string.Join("; ", message.To ?? new List<string>()) + Environment.NewLine
                + "Subject: " + message.Subject + Environment.NewLine
                + message.Body);
            return Task.CompletedTask;
        }
    }

    public class FeatureNotSupportedException : NotSupportedException
    {
    }
}
