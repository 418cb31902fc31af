/*
 * Derives daily recovery counts from the stored cumulative recovery timeline, where each row is a
 * date and each short-named column a province. DownloadNew stores a fresh download only when it
 * has rows and then refreshes Provinces; the other methods read DataStore.LocalRecovery,
 * deserializing it anew each time. GetData answers one province on one date, DailyProvincialData
 * every date or the last N, and DailyCountryData the per-date sum over provinces. Decreases
 * between totals come out as 0.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using MzansiStats.Core.LocalStorage;
using MzansiStats.Models;
using SelraDex.Core.Shared.Utility;

namespace MzansiStats.Core.StatsData
{
    /// <summary>
    /// Declared as a non-static class, but every member is static, so it is used through the type
    /// name like Deaths.
    /// </summary>
    public class Recoveries
    {
        /// <summary>
        /// Holds the province names last found by GetProvinces; it starts empty and is replaced
        /// only by a non-empty list.
        /// </summary>
        public static List<string> Provinces { get; private set; }

        static Recoveries()
        {
            Provinces = new List<string>();
        }

        /// <summary>
        /// Check if it is a new day and download new data
        /// </summary>
        /// <returns>True if new data downloaded</returns>
        public static Task<bool> DownloadNew()
        {
            if (Device.IsNetworkConnected())
            {
                DataTable dt = Server.CovidData.Download(Server.CovidData.Prov_cum_conf_recovery);

                // The Compare.DataTables result is taken against the previously stored table,
                // before the assignment below replaces it.
                bool newData = dt.Rows.Count > 0 && Compare.DataTables(dt, LocalStorage.DataStore.LocalRecovery);

                // An empty table from a failed download is not stored, so the kept copy stays.
                if (dt.Rows.Count > 0) LocalStorage.DataStore.LocalRecovery = dt;

                GetProvinces();
                return Task.FromResult(newData);
            }
            else
            {
                SelraDex.Core.Shared.Helper.UserDiologs.ToastNotification("Cannot download the latest cases because you are not connected to the internet", new TimeSpan(0, 0, 2));
                return Task.FromResult(false);
            }
        }

        public static List<string> GetProvinces()
        {
            List<string> provinces = new List<string>();

            foreach (string columnName in LocalStorage.DataStore.LocalRecovery.Columns.Cast<DataColumn>().Select(x => x.ColumnName).ToList())
            {
                // A column counts as a province when its name has fewer than four characters,
                // which leaves out "date".
                if (columnName.Length < 4)
                {
                    provinces.Add(columnName);
                }
            }

            if (provinces.Count > 0)
            {
                Provinces = provinces;
            }

            return provinces;
        }

        public static float GetData(int year, int month, int day, string province)
        {

            // Fills Provinces on first use; if the stored table still has no province columns, -1
            // is returned, the same value used for an unknown province or a missing date.
            if (Provinces.Count == 0)
            {
                Provinces = GetProvinces();
                if (Provinces.Count == 0)
                {
                    return -1;
                }
            }

            DateTime dateTime = new DateTime(year, month, day);

            if (Provinces.FindIndex(x => province == x) == -1)
            {
                return -1;
            }

            DataTable dt = DataStore.LocalRecovery;

            List<string> values = dt.AsEnumerable().Select(r => r.Field<string>(province)).ToList();
            List<string> dateTimes = dt.AsEnumerable().Select(r => r.Field<string>("date")).ToList();

            // The key is the date column's dd-MM-yyyy form, for example "05-06-2020" for 5 June 2020.
            int index = dateTimes.FindIndex(x => x == string.Format("{0:00}-{1:00}-{2}", day, month, year));
            if (index == -1) { return -1; }


            float value = 0;
            try
            {
                // A null cell converts to 0, and non-numeric text throws, which is caught and also
                // gives 0.
                value = Convert.ToSingle(values[index]);
            }
            catch
            {
                value = 0;
            }


            float prevValue = 0;
            DateTime prevDate = dateTime;
            // Parsed only to bound the walk below; it throws if the first row's date is not in
            // dd-MM-yyyy form.
            DateTime firstDate = DateTime.ParseExact(dateTimes[0], "dd-MM-yyyy", CultureInfo.InvariantCulture);
            // Steps back one day at a time. A date that is not found or a blank cell counts as 0
            // and the walk continues, until the first row, before which the total is 0.
            while (prevValue == 0 && prevDate > firstDate)
            {
                prevDate = prevDate.Subtract(new TimeSpan(1, 0, 0, 0));
                int prevIndex = dateTimes.FindIndex(x => x == string.Format("{0:00}-{1:00}-{2}", prevDate.Day, prevDate.Month, prevDate.Year));

                try
                {
                    prevValue = Convert.ToSingle(values[prevIndex]);
                }
                catch
                {
                    prevValue = 0;
                }
            }

            // For example, 340 recoveries on the asked date and 300 on the nearest earlier
            // non-zero date give 40; had the total fallen to 290, the result is 0.
            if (value >= prevValue)
            {
                return value - prevValue;
            }
            else
            {
                return 0;
            }

        }

        /// <summary>
        /// Walks all rows in order, keyed by parsed date, each increase being the row's total minus
        /// the row before; the first row is compared with 0. A blank or unparsable cell counts as 0
        /// and becomes the next baseline, so 50, blank, 60 gives 50, 0 and 60. An unknown province
        /// throws from Field, and a date that occurs twice throws from Add.
        /// </summary>
        public static Dictionary<DateTime, float> DailyProvincialData(string province)
        {
            Dictionary<DateTime, float> dailyData = new Dictionary<DateTime, float>();

            DataTable dt = DataStore.LocalRecovery;

            //Get data
            List<string> values = dt.AsEnumerable().Select(r => r.Field<string>(province)).ToList();
            List<DateTime> dateTimes = dt.AsEnumerable().Select(r => r.Field<string>("date")).ToList().Select(x => DateTime.ParseExact(x, "dd-MM-yyyy", CultureInfo.InvariantCulture)).ToList();

            float previousValue = 0;

            //Get daily values
            for (int x = 0; x < dateTimes.Count; x++)
            {
                float value = 0;

                try
                {
                    value = Convert.ToSingle(values[x]);
                }
                catch
                {
                    value = 0;
                }


                float increase = value - previousValue;

                if (increase < 0)
                {
                    increase = 0;
                }

                dailyData.Add(dateTimes[x], increase);

                previousValue = value;
            }

            return dailyData;
        }

        /// <summary>
        /// Restricts the output to the last days rows: a days value above the row count throws
        /// ArgumentOutOfRange, and days of 0 or below returns an empty dictionary.
        /// </summary>
        public static Dictionary<DateTime, float> DailyProvincialData(string province, int days)
        {
            Dictionary<DateTime, float> dailyData = new Dictionary<DateTime, float>();

            DataTable dt = DataStore.LocalRecovery;

            //Get data
            List<string> values = dt.AsEnumerable().Select(r => r.Field<string>(province)).ToList();
            List<DateTime> dateTimes = dt.AsEnumerable().Select(r => r.Field<string>("date")).ToList().Select(x => DateTime.ParseExact(x, "dd-MM-yyyy", CultureInfo.InvariantCulture)).ToList();

            //Only get the range we need
            List<DateTime> wantedDayTimes = new List<DateTime>();
            List<string> wantedValues = new List<string>();
            for (int x = days; x >= 1; x--)
            {
                wantedDayTimes.Add(dateTimes[dateTimes.Count - x]);
                wantedValues.Add(values[values.Count - x]);
            }


            //Moving back to the last non-zero value to calculate the values for the first day
            float previousValue = 0;
            // Seeks the baseline for the first window day from the row before the window
            // backwards, stopping at the first non-zero total or at row 0; with 8 rows and days 2
            // it tries row 5, then 4, and so on. This loop changes the parameter days, so
            // afterwards it no longer gives the window size.
            while (previousValue == 0 && values.Count - days - 1 >= 0)
            {
                try
                {
                    previousValue = Convert.ToSingle(values[values.Count - days - 1]);
                }
                catch
                {
                    previousValue = 0;
                }

                days = days + 1;

            }


            //Get daily values
            for (int x = 0; x < wantedDayTimes.Count; x++)
            {
                float value = 0;


                try
                {
                    value = Convert.ToSingle(wantedValues[x]);
                }
                catch
                {
                    value = 0;
                }


                // Within the window the baseline is simply the previous window cell, zero
                // included.
                float increase = value - previousValue;

                if (increase < 0)
                {
                    increase = 0;
                }

                dailyData.Add(wantedDayTimes[x], increase);

                previousValue = value;
            }

            return dailyData;
        }

        /// <summary>
        /// Adds the full-history increases of every province date by date; because all provinces
        /// come from one table, each date key appears once per province and is summed.
        /// </summary>
        public static Dictionary<DateTime, float> DailyCountryData()
        {
            Dictionary<DateTime, float> dailyData = new Dictionary<DateTime, float>();

            List<string> provinces = GetProvinces();

            foreach (string province in provinces)
            {
                Dictionary<DateTime, float> vals = DailyProvincialData(province);

                foreach (DateTime dateTime in vals.Keys)
                {
                    if (dailyData.ContainsKey(dateTime))
                    {
                        dailyData[dateTime] = dailyData[dateTime] + vals[dateTime];
                    }
                    else
                    {
                        dailyData.Add(dateTime, vals[dateTime]);
                    }
                }

            }

            return dailyData;
        }

        /// <summary>
        /// The windowed counterpart: each province gives its last days rows, summed per date into
        /// one series.
        /// </summary>
        public static Dictionary<DateTime, float> DailyCountryData(int days)
        {
            Dictionary<DateTime, float> dailyData = new Dictionary<DateTime, float>();

            List<string> provinces = GetProvinces();

            foreach (string province in provinces)
            {
                Dictionary<DateTime, float> vals = DailyProvincialData(province, days);

                foreach (DateTime dateTime in vals.Keys)
                {
                    if (dailyData.ContainsKey(dateTime))
                    {
                        dailyData[dateTime] = dailyData[dateTime] + vals[dateTime];
                    }
                    else
                    {
                        dailyData.Add(dateTime, vals[dateTime]);
                    }
                }

            }

            return dailyData;
        }
    }
}
