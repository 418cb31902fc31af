/*
 * Persists the three downloaded timeline tables (cases, deaths and recoveries) as JSON strings in
 * Xamarin.Essentials Preferences, each under its own fixed key. Each getter read deserializes a
 * new DataTable, so edits to a returned table are kept only if it is assigned back. A missing key
 * or a null result gives an empty table.
 */
using System.Data;
using Xamarin.Essentials;
using MzansiStats.Helper;
using SelraDex.Core.Shared.Helper;

namespace MzansiStats.Core.LocalStorage
{
    public static class DataStore
    {
        public static DataTable LocalCases
        {
            get
            {
                if (Preferences.ContainsKey("LocalCases"))
                    return JsonSerialize.Deserialize<DataTable>(Preferences.Get("LocalCases", "")) ?? new DataTable();
                return new DataTable();
            }
            set
            {
                // The setter replaces the whole stored string for this key; nothing is merged with
                // the earlier table.
                Preferences.Set("LocalCases", JsonSerialize.Serialize(value));
            }
        }

        public static DataTable LocalDeath
        {
            get
            {
                if (Preferences.ContainsKey("LocalDeath"))
                    return JsonSerialize.Deserialize<DataTable>(Preferences.Get("LocalDeath", "")) ?? new DataTable();
                return new DataTable();
            }
            set
            {
                Preferences.Set("LocalDeath", JsonSerialize.Serialize(value));
            }
        }

        public static DataTable LocalRecovery
        {
            get
            {
                if (Preferences.ContainsKey("LocalRecovery"))
                    return JsonSerialize.Deserialize<DataTable>(Preferences.Get("LocalRecovery", "")) ?? new DataTable();
                return new DataTable();
            }
            set
            {
                Preferences.Set("LocalRecovery", JsonSerialize.Serialize(value));
            }
        }
    }
}
