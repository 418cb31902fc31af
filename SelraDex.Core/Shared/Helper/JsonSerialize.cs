/*
 * Wraps Newtonsoft.Json for plain and type-tagged serialisation. It also keeps a list of strings
 * in Xamarin.Essentials Preferences as JSON under the key "SavedList". The getter reads and parses
 * the stored text on every access, so each call returns a new list. Edits to that list reach
 * storage only when a whole list is assigned back through the setter.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using Xamarin.Essentials;

namespace SelraDex.Core.Shared.Helper
{
    public static class JsonSerialize
    {
        public static void DeleteSavedList()
        {
            Xamarin.Essentials.Preferences.Remove(nameof(SavedList));
        }
        public static List<string> SavedList
        {
            get
            {
                // A missing key, or stored JSON that parses to null, yields an empty list.
                if (Preferences.ContainsKey(nameof(SavedList)))
                    return JsonSerialize.Deserialize<List<string>>(Preferences.Get(nameof(SavedList), "")) ?? new List<string>();
                else
                    return new List<string>();
            }
            set
            {
                Preferences.Set(nameof(SavedList), JsonSerialize.Serialize(value));

            }
        }

        public static T Deserialize<T>(string serializedObject)
        {
            return JsonConvert.DeserializeObject<T>(serializedObject);
        }

        /// <summary>
        /// TypeNameHandling.All reads "$type" names, so a value declared as an interface or base
        /// type can be rebuilt as its concrete class.
        /// </summary>
        public static T DeserializeInterface<T>(string serializedObject)
        {
            return JsonConvert.DeserializeObject<T>(serializedObject, new JsonSerializerSettings
            {
                TypeNameHandling = TypeNameHandling.All
            });
        }
        public static string Serialize<T>(T objectToSerialize)
        {
            return JsonConvert.SerializeObject(objectToSerialize);
        }
        /// <summary>
        /// Writes "$type" names and indented text; read the result back with DeserializeInterface
        /// so those names are used.
        /// </summary>
        public static string SerializeInterface<T>(T objectToSerialize)
        {
            return JsonConvert.SerializeObject(objectToSerialize, Formatting.Indented, new JsonSerializerSettings
            {
                TypeNameHandling = TypeNameHandling.All
            });
        }
    }
}
