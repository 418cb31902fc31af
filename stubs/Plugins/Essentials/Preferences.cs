// Stand-in for Xamarin.Essentials.Preferences: string, bool and long values kept in
// preferences.json in the device data folder, so they survive a restart.
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugins;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        const string FileName = "preferences.json";

        static readonly object gate = new object();

        public static bool ContainsKey(string key)
        {
            lock (gate)
            {
                return Load().ContainsKey(key);
            }
        }

        public static void Remove(string key)
        {
            lock (gate)
            {
                var values = Load();
                if (values.Remove(key))
                {
                    Save(values);
                }
            }
        }

        /// <summary>
        /// Only string, bool and long overloads exist here; Xamarin.Essentials Preferences also has
        /// int, float, double and DateTime overloads and a Clear method.
        /// </summary>
        public static string Get(string key, string defaultValue) => Read(key, defaultValue);

        public static bool Get(string key, bool defaultValue) => Read(key, defaultValue);

        public static long Get(string key, long defaultValue) => Read(key, defaultValue);

        public static void Set(string key, string value) => Write(key, value);

        public static void Set(string key, bool value) => Write(key, value);

        public static void Set(string key, long value) => Write(key, value);

        static T Read<T>(string key, T defaultValue)
        {
            lock (gate)
            {
                return Load().TryGetValue(key, out var token) ? token.ToObject<T>() : defaultValue;
            }
        }

        static void Write(string key, object value)
        {
            lock (gate)
            {
                var values = Load();
                // A null string is not kept: the key is removed.
                if (value == null)
                {
                    values.Remove(key);
                }
                else
                {
                    values[key] = JToken.FromObject(value);
                }
                Save(values);
            }
        }

        /// <summary>Read again on each call, so another process's writes are seen.</summary>
        static Dictionary<string, JToken> Load()
        {
            var text = DeviceDataFolder.ReadFile(FileName);
            if (string.IsNullOrWhiteSpace(text))
            {
                return new Dictionary<string, JToken>();
            }
            // Strings that look like dates stay strings.
            var settings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };
            return JsonConvert.DeserializeObject<Dictionary<string, JToken>>(text, settings) ?? new Dictionary<string, JToken>();
        }

        static void Save(Dictionary<string, JToken> values)
        {
            DeviceDataFolder.WriteFile(FileName, JsonConvert.SerializeObject(values, Formatting.Indented));
        }
    }
}
