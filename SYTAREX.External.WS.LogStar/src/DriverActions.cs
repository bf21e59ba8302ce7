/*
 * Fetches readings from a LogStar station over HTTP, builds daily evapotranspiration and rain
 * records from them, and pushes mapped channel readings into analog inputs' history and current
 * values. Sample checks the license and then calls SampleActual for the span from midnight N days
 * ago until now. SampleActual builds the URL, downloads and parses the JSON, and walks the records
 * in time order, keeping per-day totals and collecting (time, input id, value) samples. After the
 * whole walk, UpdateAnalogInputs writes those samples. GetAvailableChannels reads only the header
 * of today's data to list the slots a user can map.
 */
using Newtonsoft.Json;
using SYTAREX.Application;
using SYTAREX.Application.Helper;
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.External.WeatherStation;
using SYTAREX.Service.Interfaces;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using TrackableEntities.Client;

namespace SYTAREX.External.WS.LogStar
{
    /// <summary>
    /// Reads a LogStar station through the LogStar REST API:
    /// GET {server}data?apikey=..&amp;station=..&amp;from=..&amp;to=.. (local times, yyyy-MM-dd HH:mm:ss)
    /// gives a LogStarRoot: the header names the channel in each slot k1..k99, each record holds
    /// its time and the slots' values.
    /// </summary>
    public class DriverActions : IDriverActions
    {
        /// <summary>
        /// Used when the parameters hold no server address.
        /// </summary>
        private const string DefaultServerAddress = "https://logstar-online.de/api/";

        private const string DateFormat = "yyyy-MM-dd HH:mm:ss";

        public DateTime GetNextSample(IDriverData driverData, bool recalculate = false)
        {
            return DateTime.MinValue;
        }

        public async Task<List<WSDataRecord>> Sample(IDriverData driverData, int numberOfDaysToSample)
        {
            if (!await CheckLicense())
            {
                throw new ApplicationException("No License");
            }

            // A zero or negative count is treated as one day.
            if (numberOfDaysToSample <= 0)
                numberOfDaysToSample = 1;

            // With N = 2 at 14:00, the range runs from 00:00 two days back to 14:00 today: two
            // full days plus today so far.
            DateTime startSample = DateTime.Today.AddDays(-1 * numberOfDaysToSample);
            return await SampleActual(driverData, startSample, DateTime.Now);
        }

        public async Task<string> GetDriverParameters(IDriverData driverData)
        {
            Driver driver = driverData as Driver;
            return driver.DriverParametersText;
        }

        /// <summary>
        /// The station's channels from the header of today's data: the slot number as Id, the
        /// channel's name (and unit) as Name.
        /// </summary>
        public async Task<List<LookupData>> GetAvailableChannels(string serverAddress, string apiKey, string stationName)
        {
            // The record values are ignored here; only the header is read.
            LogStarRoot root = Parse<LogStarRoot>(getData(GetUrl(serverAddress, apiKey, stationName, DateTime.Today, DateTime.Now)));
            if (root == null || root.header == null)
                throw new ApplicationException("Invalid reply");

            List<LookupData> channels = new List<LookupData>();
            foreach (var field in root.header)
            {
                int slot;
                // Only keys made of a "k" and an integer are accepted, so "k12" gives slot 12;
                // other keys and entries with no channel are skipped.
                if (field.Key == null || !field.Key.StartsWith("k") || !int.TryParse(field.Key.Substring(1), out slot) || field.Value == null)
                    continue;

                // For example, name "Temperature" with unit "°C" gives "Temperature [°C]", and an
                // empty unit leaves the name alone.
                string name = string.IsNullOrEmpty(field.Value.unit) ? field.Value.name : string.Format("{0} [{1}]", field.Value.name, field.Value.unit);
                channels.Add(new LookupData(slot, name));
            }

            // The sort is numeric by slot, so slot 2 comes before slot 10, which plain string
            // order of the keys would reverse.
            return channels.OrderBy(c => c.Id).ToList();
        }

        /// <summary>
        /// One record a day with readings in the ET slot: ET and rain (the Rain slot) summed over
        /// the day's records. The mapped channel slots go to their analog inputs; the rain and ET
        /// inputs get the day's running total.
        /// </summary>
        public async Task<List<WSDataRecord>> SampleActual(IDriverData driverData, DateTime startDate, DateTime endDate)
        {
            Driver driver = driverData as Driver;
            if (driver == null)
                throw new ApplicationException("Not Configured");

            DriverParameters pars = driver.DriverPars;
            // The checks run in this order, so the first missing setting is the one reported.
            if (string.IsNullOrWhiteSpace(pars.StationName))
                throw new ApplicationException("Not Configured - Weather Station not selected");
            if (string.IsNullOrEmpty(pars.ApiKey))
                throw new ApplicationException("Please enter a valid api key");
            if (startDate > endDate)
                throw new ApplicationException("Please select valid date range");

            LogStarRoot result;
            try
            {
                // Download errors are logged and rethrown. Text that is not valid JSON comes back
                // from Parse as null and is caught by the check below.
                result = Parse<LogStarRoot>(getData(GetUrl(pars.ServerAddress, pars.ApiKey, pars.StationName, startDate, endDate)));
            }
            catch (Exception ex)
            {
                SytarexLogging.MainLogErrorMessage("Sample failure for weather station " + pars.StationName);
                SytarexLogging.MainLogErrorMessage(ex.ToString());
                throw;
            }

            if (result == null || result.data == null)
            {
                SytarexLogging.MainLogErrorMessage("Sample failure for weather station " + pars.StationName);
                throw new ApplicationException("Sample Failure");
            }

            // Each pair maps a station slot (Key) to an analog input id (Value). A pair with
            // either side zero or below is unmapped and dropped.
            var channels = new List<KeyValuePair<int, int>>
            {
                new KeyValuePair<int, int>(pars.CH1, pars.AI_CH1),
                new KeyValuePair<int, int>(pars.CH2, pars.AI_CH2),
                new KeyValuePair<int, int>(pars.CH3, pars.AI_CH3),
                new KeyValuePair<int, int>(pars.CH4, pars.AI_CH4),
                new KeyValuePair<int, int>(pars.CH5, pars.AI_CH5),
                new KeyValuePair<int, int>(pars.CH6, pars.AI_CH6),
                new KeyValuePair<int, int>(pars.CH7, pars.AI_CH7),
                new KeyValuePair<int, int>(pars.CH8, pars.AI_CH8),
                new KeyValuePair<int, int>(pars.CH9, pars.AI_CH9),
            }.Where(c => c.Key > 0 && c.Value > 0).ToList();

            // Keyed by calendar date so the days come out in date order.
            SortedDictionary<DateTime, WSDataRecord> days = new SortedDictionary<DateTime, WSDataRecord>();
            // Only days where the ET slot gave a value are returned. Days with rain only are still
            // summed but dropped at the end.
            HashSet<DateTime> daysWithET = new HashSet<DateTime>();
            List<Tuple<DateTime, int, double>> samples = new List<Tuple<DateTime, int, double>>();

            var records = new List<Tuple<DateTime, Datum>>();
            foreach (Datum d in result.data)
            {
                DateTime time;
                // Records whose time does not match the format exactly, and null records, are
                // skipped without notice.
                if (d != null && DateTime.TryParseExact(d.dateTime, DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out time))
                    records.Add(Tuple.Create(time, d));
            }

            // Time order matters because the ET and rain samples carry the day's running total.
            // Out of order, the totals saved with each timestamp would not match.
            foreach (var record in records.OrderBy(r => r.Item1))
            {
                DateTime time = record.Item1;
                Datum d = record.Item2;
                WSDataRecord day;
                if (!days.TryGetValue(time.Date, out day))
                {
                    day = new WSDataRecord { Date = time.Date };
                    days.Add(time.Date, day);
                }

                // No ET slot configured, or no ET value in this record, leaves the day's total
                // unchanged.
                double? et = pars.ET > 0 ? d.GetField(pars.ET) : null;
                if (et != null)
                {
                    day.ET += et.Value;
                    daysWithET.Add(time.Date);
                    if (pars.AI_ET > 0)
                        samples.Add(Tuple.Create(time, pars.AI_ET, day.ET));
                }

                double? rain = pars.Rain > 0 ? d.GetField(pars.Rain) : null;
                if (rain != null)
                {
                    // Rain builds its running total in PP the same way as ET.
                    day.PP += rain.Value;
                    if (pars.AI_Rain > 0)
                        samples.Add(Tuple.Create(time, pars.AI_Rain, day.PP));
                }

                foreach (var channel in channels)
                {
                    double? value = d.GetField(channel.Key);
                    if (value != null)
                        samples.Add(Tuple.Create(time, channel.Value, value.Value));
                }
            }

            // This runs before the days are returned, so a failure here propagates and no records
            // reach the caller.
            await UpdateAnalogInputs(samples);

            return days.Values.Where(r => daysWithET.Contains(r.Date)).ToList();
        }

        private static string GetUrl(string serverAddress, string apiKey, string stationName, DateTime from, DateTime to)
        {
            if (string.IsNullOrWhiteSpace(serverAddress))
                serverAddress = DefaultServerAddress;

            // Trailing slashes are trimmed and a single one added, so "…/api" and "…/api/" give
            // the same URL. Each value is escaped, so the space in each time becomes %20.
            return string.Format("{0}data?apikey={1}&station={2}&from={3}&to={4}",
                serverAddress.TrimEnd('/') + "/",
                Uri.EscapeDataString(apiKey ?? string.Empty),
                Uri.EscapeDataString(stationName ?? string.Empty),
                Uri.EscapeDataString(from.ToString(DateFormat, CultureInfo.InvariantCulture)),
                Uri.EscapeDataString(to.ToString(DateFormat, CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// Stores each reading in its analog input's history (in field units) and takes the newest
        /// as the input's value.
        /// </summary>
        private static async Task UpdateAnalogInputs(List<Tuple<DateTime, int, double>> samples)
        {
            // With no mapped readings, nothing is loaded or saved.
            List<int> ids = samples.Select(s => s.Item2).Distinct().ToList();
            if (ids.Count == 0)
                return;

            AnalogInputSAL aiSal = new AnalogInputSAL();
            List<AI> ais = await aiSal.Get(ids) ?? new List<AI>();
            ChangeTrackingCollection<AI> tracker = new ChangeTrackingCollection<AI>(ais, false);

            // Grouping by Id before ToDictionary keeps a duplicate id in the loaded list from
            // throwing; the first entry wins.
            Dictionary<int, AnalogInputBL> mapAIBL = ais.GroupBy(ai => ai.Id).ToDictionary(g => g.Key, g => new AnalogInputBL(g.First()));
            Dictionary<int, AI> mapAI = ais.GroupBy(ai => ai.Id).ToDictionary(g => g.Key, g => g.First());
            List<DataLoggerData> historyData = new List<DataLoggerData>();
            foreach (var sample in samples)
            {
                AI ai;
                // Readings for input ids that were not found are dropped.
                if (!mapAI.TryGetValue(sample.Item2, out ai))
                    continue;

                // Record times are local; history and LastSample use UTC.
                DateTime time = sample.Item1.ToUniversalTime();
                historyData.Add(new DataLoggerData
                {
                    Type = IccEntityType.AnalogInput,
                    Id = ai.Id,
                    Time = time,
                    Data = mapAIBL[ai.Id].GetFieldValue(Convert.ToSingle(sample.Item3))
                });

                // Only a reading newer than the stored LastSample replaces the current value. A
                // null LastSample counts as the earliest time, so the first reading always
                // applies. Because the samples arrive in time order, the last one applied is the
                // newest.
                if ((ai.LastSample ?? DateTime.MinValue) < time)
                {
                    ai.LastSample = time;
                    AnalogInputBL.Update(ai, sample.Item3);
                }
            }

            if (historyData.Count > 0)
            {
                DataLogger_SAL dataLoggerSal = new DataLogger_SAL();
                // All history rows go out in one call, and only when there is at least one.
                await dataLoggerSal.UpdateReportMeterRecords(historyData);
            }

            // Saves every loaded input, including ones whose value did not change.
            await aiSal.SaveFromField(ais);
        }

        /// <summary>
        /// Null when the text is not JSON of that shape (an error page, say).
        /// </summary>
        private static T Parse<T>(string json) where T : class
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(json);
            }
            catch (JsonException ex)
            {
                SytarexLogging.MainLogErrorMessage(ex.ToString());
                return null;
            }
        }

        private static string getData(string url)
        {
            // This sets the protocols for the whole process, not just this request.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            // Only the part before '?' is logged, so the query with the API key stays out of the
            // log.
            SytarexLogging.MainLogDebugMessage($"Sample weather station: {url.Split('?')[0]}");

            using (WebClient client = new WebClient())
            {
                client.Encoding = Encoding.UTF8;
                return client.DownloadString(url);
            }
        }

        internal static async Task<bool> CheckLicense()
        {
            string license = await GetLicenseCode();
            return await CheckLicense(license);
        }

        internal static async Task<bool> CheckLicense(string license)
        {
            if (string.IsNullOrEmpty(license))
            {
                return false;
            }
            // Dashes are removed and case ignored, so "ab12-cd34" is compared as "AB12CD34".
            license = license.Replace("-", string.Empty);
            license = license.Trim().ToUpper();

            ProjectSAL pSal = new ProjectSAL();
            Project p = await pSal.Get();
            int id = pSal.SystemId;
            // Without a system id the license check fails.
            if (id == 0)
                return false;

            string tmp = Utilities.CreateMD5("LICENSE_PREFIX_PLACEHOLDER" + id.ToString() + "LICENSE_SUFFIX_PLACEHOLDER");
            // The expected code is the first eight characters of the hash, in upper case. It must
            // match the normalized input exactly.
            string expectedLicense = tmp.Substring(0, 8).ToUpper();
            return expectedLicense == license;
        }

        internal static async Task<bool> SetLicense(string licenseCode)
        {
            // Dashes are kept when the code is stored. CheckLicense removes them when it reads the
            // code, so both forms pass.
            licenseCode = licenseCode.Trim().ToUpper();
            ProjectSAL pSal = new ProjectSAL();
            // Stored under the same key that GetLicenseCode reads.
            return await pSal.SetLicenseCode("WS_LogStar", licenseCode);
        }

        internal static async Task<string> GetLicenseCode()
        {
            ProjectSAL pSal = new ProjectSAL();
            return await pSal.GetLicense("WS_LogStar");
        }
    }
}
