// Stand-in for Xamarin.Essentials: Preferences kept in a JSON file in the app data folder, so values survive a restart.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        /// <summary>The device's app data folder: a folder under this user's local application data.</summary>
        public static string AppDataDirectory
        {
            get
            {
                // The folder sits under local application data, whereas Xamarin.Essentials on
                // Android returns the app's own files directory.
                var path = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData, System.Environment.SpecialFolderOption.Create), "welrerio");
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }

    /// <summary>
    /// Values are kept in one JSON file as strings, with bools stored as their text, whereas
    /// Xamarin.Essentials keeps them in Android's shared preferences.
    /// </summary>
    public static class Preferences
    {
        static readonly object Gate = new object();
        static string FilePath => Path.Combine(FileSystem.AppDataDirectory, "preferences.json");

        static Dictionary<string, string> Load() =>
            File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();

        static void Change(System.Action<Dictionary<string, string>> change)
        {
            lock (Gate)
            {
                var values = Load();
                change(values);
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(values));
            }
        }

        public static bool ContainsKey(string key)
        {
            lock (Gate) return Load().ContainsKey(key);
        }

        public static string Get(string key, string defaultValue)
        {
            lock (Gate) return Load().TryGetValue(key, out var value) ? value : defaultValue;
        }

        public static bool Get(string key, bool defaultValue) => bool.TryParse(Get(key, null), out var value) ? value : defaultValue;

        public static void Set(string key, string value) => Change(values => { if (value == null) values.Remove(key); else values[key] = value; });

        public static void Set(string key, bool value) => Set(key, value.ToString());

        public static void Remove(string key) => Change(values => values.Remove(key));
    }
}
