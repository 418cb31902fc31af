/*
 * Keeps a list of strings as JSON in Xamarin.Essentials Preferences under the key "SavedList", and
 * wraps Newtonsoft.Json for plain and type-tagged conversion. The SavedList getter reads and
 * deserializes on every access, so changes to the returned list are kept only once the list is
 * assigned back through the setter.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;

namespace SelraDex.Admob.Helper
{
    public static class JsonSerialize
    {
        public static List<string> SavedList
        {
            get
            {
                if (Preferences.ContainsKey("SavedList"))
                {
                    var savingList = JsonSerialize.Deserialize<List<string>>(Preferences.Get("SavedList", ""));
                    // A stored JSON "null" deserializes to null, so the getter falls back to an
                    // empty list instead of returning null.
                    return savingList ?? new List<string>();
                }
                return new List<string>();
            }
            set
            {
                // Assigning null stores the text "null", which the getter later turns into an
                // empty list.
                Preferences.Set("SavedList", JsonSerialize.Serialize(value));
            }
        }
        public static void DeleteSavedList() => Preferences.Remove("SavedList");
        /// <summary>
        /// Deserialize Generic JSON string class may be ListObject or any
        /// </summary>
        public static T Deserialize<T>(string serializedObject)
        {
            return JsonConvert.DeserializeObject<T>(serializedObject);
        }
        /// <summary>
        /// Deserialize Generic JSON  string class of interface
        /// </summary>
        public static T DeserializeInterface<T>(string serializedObject)
        {
            // TypeNameHandling.All reads the "$type" entries, so the concrete type behind an
            // interface or base type is rebuilt; it pairs with strings written by
            // SerializeInterface.
            return JsonConvert.DeserializeObject<T>(serializedObject, new JsonSerializerSettings
            {
                TypeNameHandling = TypeNameHandling.All
            });
        }
        /// <summary>
        /// Serialize any generic Object
        /// </summary>
        public static string Serialize<T>(T objectToSerialize)
        {
            return JsonConvert.SerializeObject(objectToSerialize);
        }
        /// <summary>
        /// Serialize interface object that inherit types
        /// </summary>
        public static string SerializeInterface<T>(T objectToSerialize)
        {
            // Writes "$type" metadata for every object, indented, so DeserializeInterface can
            // restore the concrete types.
            return JsonConvert.SerializeObject(objectToSerialize, Formatting.Indented, new JsonSerializerSettings
            {
                TypeNameHandling = TypeNameHandling.All
            });
        }
    }
}
