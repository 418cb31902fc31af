/*
 * Fetches a CSV file over HTTP and turns it into a DataTable whose columns come from the header
 * record and whose cells stay as text. The constants are the four public CSV timelines the app
 * reads, and the StatsData classes pass one of them to Download and store the result. A failure
 * surfaces only as an empty table, not as an exception.
 */
using System;
using System.Data;
using System.IO;
using System.Net;
using NotVisualBasic.FileIO;

namespace MzansiStats.Core.Server
{
    public static class CovidData
    {
        public const string Prov_cum_conf_cases = "https://raw.githubusercontent.com/dsfsi/covid19za/master/data/covid19za_provincial_cumulative_timeline_confirmed.csv";
        public const string Prov_cum_conf_death = "https://raw.githubusercontent.com/dsfsi/covid19za/master/data/covid19za_provincial_cumulative_timeline_deaths.csv";
        public const string Prov_cum_conf_recovery = "https://raw.githubusercontent.com/dsfsi/covid19za/master/data/covid19za_provincial_cumulative_timeline_recoveries.csv";
        public const string Timeline_testing = "https://raw.githubusercontent.com/dsfsi/covid19za/master/data/covid19za_timeline_testing.csv";

        /// <summary>
        /// The whole body is downloaded into memory before parsing starts, and any exception on the
        /// way returns a fresh empty table, so a half-built table is never returned.
        /// </summary>
        public static DataTable Download(string url)
        {
            string csvData = "";
            DataTable csvDT = new DataTable();

            try
            {
                using (WebClient wc = new WebClient())
                {
                    wc.Headers.Add("user-agent", "Anything");
                    csvData = wc.DownloadString(url);
                }


                using (StringReader sr = new StringReader(csvData))
                {
                    using (CsvTextFieldParser csvReader = new CsvTextFieldParser(sr))
                    {
                        //Read columns from CSV file
                        if (!csvReader.EndOfData)
                        {
                            foreach (string column in csvReader.ReadFields())
                            {
                                // Columns added by name alone are string columns; a repeated
                                // header name throws, and the catch below turns that into an empty
                                // table.
                                csvDT.Columns.Add(column);
                            }
                        }

                        //Read row values
                        while (!csvReader.EndOfData)
                        {
                            string[] fieldData = csvReader.ReadFields();
                            DataRow row = csvDT.NewRow();
                            // The header's column count drives the loop: a record with extra
                            // fields has them dropped, while a shorter record throws on
                            // fieldData[i] and discards the whole table.
                            for (int i = 0, endI = csvDT.Columns.Count; i < endI; i++)
                            {
                                row[csvDT.Columns[i].ColumnName] = fieldData[i];
                            }
                            csvDT.Rows.Add(row);
                        }

                    }
                }

                return csvDT;
            }
            catch (Exception)
            {
                return new DataTable();
            }

        }
    }
}
