/*
 * Turns the stored cumulative death timeline, one row per date and one column per province, into
 * daily increases. DownloadNew refreshes the stored table through DataStore and then the cached
 * Provinces list. GetData, the DailyProvincialData overloads and DailyCountryData read
 * DataStore.LocalDeath, which deserializes the table again on each access. An increase is a cell's
 * total minus an earlier total, and a drop is reported as 0 rather than a negative number.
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
    public static class Deaths
    {
        /// <summary>
        /// Cached province column names; GetProvinces replaces it only with a non-empty list, so an
        /// empty stored table leaves the previous names in place.
        /// </summary>
        public static List<string> Provinces { get; private set; }

        static Deaths()
        {
            Provinces = new List<string>();
        }

        /// <summary>
        /// Check if it is a new day and download new data
        /// </summary>
        /// <returns>True if new data downloaded</returns>
        public static Task<bool> DownloadNew()
        {
            // Everything here runs synchronously, and Task.FromResult only wraps the finished
            // result, so the download blocks whichever thread calls this.
            if (Device.IsNetworkConnected())
            {
                DataTable dt = Server.CovidData.Download(Server.CovidData.Prov_cum_conf_death);

                // newData is computed before the store is overwritten, so Compare.DataTables sees
                // the downloaded table against the previously kept one.
                bool newData = dt.Rows.Count > 0 && Compare.DataTables(dt, LocalStorage.DataStore.LocalDeath);

                // The download returns an empty table on any failure, and that empty table is not
                // stored, so the kept copy stays.
                if (dt.Rows.Count > 0) LocalStorage.DataStore.LocalDeath = dt;

                GetProvinces();
                return Task.FromResult(newData);
            }
            else
            {
                SelraDex.Core.Shared.Helper.UserDiologs.ToastNotification("Cannot download the latest death rates because you are not connected to the internet", new TimeSpan(0, 0, 2));
                return Task.FromResult(false);
            }
        }

        public static List<string> GetProvinces()
        {
            List<string> provinces = new List<string>();

            foreach (string columnName in LocalStorage.DataStore.LocalDeath.Columns.Cast<DataColumn>().Select(x => x.ColumnName).ToList())
            {
                // Province columns are told apart by name length alone: a name of up to three
                // characters counts, so "date", with four characters, is left out.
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
            // -1 is the result for no provinces, an unknown province or a date with no row, so
            // callers can tell it from a real increase of 0.
            if (Provinces.Count == 0)
            {
                Provinces = GetProvinces();
                if (Provinces.Count == 0)
                {
                    return -1;
                }
            }

            // An impossible date such as 30 February throws here, before any lookup.
            DateTime dateTime = new DateTime(year, month, day);

            if (Provinces.FindIndex(x => province == x) == -1)
            {
                return -1;
            }


            DataTable dt = DataStore.LocalDeath;

            // A blank cell may come back as null, which converts to 0; text that is not a number
            // throws inside the try and also becomes 0.
            List<string> values = dt.AsEnumerable().Select(r => r.Field<string>(province)).ToList();
            List<string> dateTimes = dt.AsEnumerable().Select(r => r.Field<string>("date")).ToList();

            // The lookup key is the date column's dd-MM-yyyy form, for example 5, 6 and 2020 give
            // "05-06-2020".
            int index = dateTimes.FindIndex(x => x == string.Format("{0:00}-{1:00}-{2}", day, month, year));
            if (index == -1) { return -1; }


            float value = 0;
            try
            {
                value = Convert.ToSingle(values[index]);
            }
            catch
            {
                value = 0;
            }


            float prevValue = 0;
            DateTime prevDate = dateTime;
            DateTime firstDate = DateTime.ParseExact(dateTimes[0], "dd-MM-yyyy", CultureInfo.InvariantCulture);
            // Walks back one calendar day at a time until an earlier cell parses to a non-zero
            // total, or measures against 0 once it reaches the first row. Dates not in the table
            // give index -1, which throws, is caught and counts as 0, so the walk carries on.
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

            // For example, a total of 120 against an earlier total of 112 gives 8, while a total
            // of 110 gives 0.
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
        /// Gives every row's increase over the row before it, keyed by date; the first row is
        /// measured against 0, so it equals its own total. Unlike GetData, a blank cell resets the
        /// baseline to 0, so totals 10, blank, 15 give 10, 0 and 15. The province is not checked,
        /// so an unknown name throws from Field, and a repeated date throws from Dictionary.Add.
        /// </summary>
        public static Dictionary<DateTime, float> DailyProvincialData(string province)
        {
            Dictionary<DateTime, float> dailyData = new Dictionary<DateTime, float>();

            DataTable dt = DataStore.LocalDeath;

            //Get data
            List<string> values = dt.AsEnumerable().Select(r => r.Field<string>(province)).ToList();
            // Every date must be exactly dd-MM-yyyy; one row in another form makes ParseExact
            // throw and nothing is returned.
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
        /// Gives only the last days rows, so a days value larger than the row count throws, and
        /// days of 0 or less gives an empty dictionary. The first day in the window is measured
        /// against the nearest earlier non-zero total rather than against 0.
        /// </summary>
        public static Dictionary<DateTime, float> DailyProvincialData(string province, int days)
        {
            Dictionary<DateTime, float> dailyData = new Dictionary<DateTime, float>();

            DataTable dt = DataStore.LocalDeath;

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
            // The search starts at the row just before the window: with 10 rows and days 3 the
            // window is rows 7 to 9, and the baseline is tried at row 6, then 5, down to row 0,
            // staying 0 if all are zero. days is reused as the step counter here, so the loop
            // below relies on wantedDayTimes.Count instead.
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



                // Inside the window a blank cell resets the baseline to 0, as in the full-history
                // overload.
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
        /// Sums each province's daily increases per date; since every province reads the same rows,
        /// their date keys coincide and each date's total covers all provinces. The stored table is
        /// deserialized again for GetProvinces and for each province.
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
        /// Same sum over the windowed overload, so each province contributes its last days rows
        /// with its own walked-back baseline.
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
