/*
 * Checks the module licence, fetches station data over HTTP, turns readings into daily weather
 * records and feeds the same readings into mapped analog inputs. Sample checks the licence and
 * picks the date window. SampleActual builds the request, parses the JSON, groups readings by
 * local day and collects per-input samples, then UpdateAnalogInputs writes history and current
 * values before the day records are returned. getData is the one HTTP path, used by both the
 * station listing and sampling, and Parse turns its text into typed objects or null. The licence
 * code is stored under a driver key and checked against a code derived from the project's system
 * id.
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
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using TrackableEntities.Client;

namespace SYTAREX.External.WS.Pridara
{
    /// <summary>
    /// Reads a Pridara station through the vendor's REST API. Every request carries the API key and
    /// secret as the headers X-Api-Key and X-Api-Secret and the account as Basic authorization:
    /// GET {server}/devices?offset=N lists the stations (StationsRootObject, paged), and
    /// GET {server}/historic/{station}?start-timestamp=..&amp;end-timestamp=.. (Unix seconds) gives
    /// the readings of the station's sensors (PridaraRootObject).
    /// </summary>
    public class DriverActions : IDriverActions
    {
        /// <summary>
        /// Used when the parameters hold no server address.
        /// </summary>
        private const string DefaultServerAddress = "https://api.iot.xa.com/v5";

        /// <summary>
        /// Returns DateTime.MinValue whatever the driver data or recalculate flag.
        /// </summary>
        public DateTime GetNextSample(IDriverData driverData, bool recalculate = false)
        {
            return DateTime.MinValue;
        }

        public async Task<List<WSDataRecord>> Sample(IDriverData driverData, int numberOfDaysToSample)
        {
            // The licence is checked before any network call; without a valid stored code,
            // sampling throws "No License".
            if (!await CheckLicense())
            {
                throw new ApplicationException("No License");
            }

            // Zero or a negative day count is treated as one day.
            if (numberOfDaysToSample <= 0)
                numberOfDaysToSample = 1;

            // The window runs from midnight N days back to now. With N = 2 at 14:00 on day D, it
            // covers D-2 00:00 to D 14:00, so the current partial day is included.
            DateTime startSample = DateTime.Today.AddDays(-1 * numberOfDaysToSample);
            return await SampleActual(driverData, startSample, DateTime.Now);
        }

        public async Task<string> GetDriverParameters(IDriverData driverData)
        {
            Driver driver = driverData as Driver;
            return driver.DriverParametersText;
        }

        /// <summary>
        /// All stations of the account, page by page until the reply's total is reached.
        /// </summary>
        public async Task<List<Device>> GetStations(string serverAddress, string apiKey, string apiSecret, string userName, string userPassword)
        {
            List<Device> devices = new List<Device>();
            // The offset advances by the number of devices actually returned. With a total of 120
            // and pages of 50, requests use offsets 0, 50 and 100, and the loop stops at 120.
            int offset = 0;
            while (true)
            {
                string json = getData(serverAddress, "/devices?offset=" + offset, apiKey, apiSecret, userName, userPassword);
                StationsRootObject page = Parse<StationsRootObject>(json);
                // A reply that does not parse or has no device list aborts the whole listing, and
                // pages already gathered are discarded.
                if (page == null || page.devices == null)
                {
                    throw new ApplicationException("Invalid station list");
                }

                devices.AddRange(page.devices);
                offset += page.devices.Count;
                // An empty page also ends the loop, so a total larger than the devices the server
                // returns does not keep requests going.
                if (page.devices.Count == 0 || offset >= page.total)
                    break;
            }

            return devices;
        }

        /// <summary>
        /// One record a day with readings of ET: ET and rain (mm) summed over the day's readings.
        /// The readings of the mapped channels go to their analog inputs; the rain and ET inputs get
        /// the day's running total.
        /// </summary>
        public async Task<List<WSDataRecord>> SampleActual(IDriverData driverData, DateTime startDate, DateTime endDate)
        {
            Driver driver = driverData as Driver;
            if (driver == null)
                throw new ApplicationException("Not Configured");

            DriverParameters pars = driver.DriverPars;
            // Checks run in order (station, then key and secret, then dates) and the first failure
            // throws. User name and password are not checked here.
            if (string.IsNullOrWhiteSpace(pars.StationName))
                throw new ApplicationException("Not Configured - Weather Station Id not selected");
            if (string.IsNullOrEmpty(pars.ApiKey) || string.IsNullOrEmpty(pars.ApiSecret))
                throw new ApplicationException("Please enter valid api key and secret");
            if (startDate > endDate)
                throw new ApplicationException("Please select valid date range");

            // The station name is URL-escaped. The local start and end times become Unix seconds
            // through DateTimeOffset, which applies the local offset.
            string path = string.Format("/historic/{0}?start-timestamp={1}&end-timestamp={2}",
                Uri.EscapeDataString(pars.StationName),
                new DateTimeOffset(startDate).ToUnixTimeSeconds(),
                new DateTimeOffset(endDate).ToUnixTimeSeconds());

            PridaraRootObject result;
            // Network and HTTP errors are logged with station and user, then rethrown unchanged.
            // Unparseable JSON instead gives null and is handled below.
            try
            {
                result = Parse<PridaraRootObject>(getData(pars.ServerAddress, path, pars.ApiKey, pars.ApiSecret, pars.UserName, pars.UserPassword));
            }
            catch (Exception ex)
            {
                SytarexLogging.MainLogErrorMessage("Sample failure for weather station " + pars.StationName + " OF " + pars.UserName);
                SytarexLogging.MainLogErrorMessage(ex.ToString());
                throw;
            }

            if (result == null || result.sensors == null)
            {
                SytarexLogging.MainLogErrorMessage("Sample failure for weather station " + pars.StationName + " OF " + pars.UserName);
                throw new ApplicationException("Sample Failure");
            }

            // Channel mapping: the readings the settings view offers for each analog input.
            var channels = new List<KeyValuePair<int, Func<Datum, double?>>>
            {
                new KeyValuePair<int, Func<Datum, double?>>(pars.AI_CH1, d => d.temp_avg),
                new KeyValuePair<int, Func<Datum, double?>>(pars.AI_CH2, d => d.hum_last),
                new KeyValuePair<int, Func<Datum, double?>>(pars.AI_CH3, d => d.wind_speed_avg),
                new KeyValuePair<int, Func<Datum, double?>>(pars.AI_CH4, d => d.wind_dir_of_prevail),
                new KeyValuePair<int, Func<Datum, double?>>(pars.AI_CH5, d => d.bar_sea_level),
                new KeyValuePair<int, Func<Datum, double?>>(pars.AI_CH6, d => d.solar_rad_avg),
                new KeyValuePair<int, Func<Datum, double?>>(pars.AI_CH7, d => d.battery_voltage),
                new KeyValuePair<int, Func<Datum, double?>>(pars.AI_CH8, d => d.dew_point_last),
                new KeyValuePair<int, Func<Datum, double?>>(pars.AI_CH9, d => d.solar_energy),
            }.Where(c => c.Key > 0).ToList();

            // SortedDictionary keeps the day records in date order for the returned list.
            SortedDictionary<DateTime, WSDataRecord> days = new SortedDictionary<DateTime, WSDataRecord>();
            // Only days with at least one ET reading are returned, although rain is summed for
            // every day.
            HashSet<DateTime> daysWithET = new HashSet<DateTime>();
            // Each sample is (local time, analog input id, value). Channels mapped to 0 or less
            // were filtered out above.
            List<Tuple<DateTime, int, double>> samples = new List<Tuple<DateTime, int, double>>();

            // Readings from all sensors are merged and ordered by timestamp so running totals
            // build up in time order. Null sensors, data lists and entries are skipped.
            var readings = result.sensors.Where(s => s != null && s.data != null).SelectMany(s => s.data).Where(d => d != null).OrderBy(d => d.ts);
            foreach (Datum d in readings)
            {
                // Day boundaries follow the local clock, not UTC.
                DateTime time = DateTimeOffset.FromUnixTimeSeconds(d.ts).LocalDateTime;
                WSDataRecord day;
                if (!days.TryGetValue(time.Date, out day))
                {
                    day = new WSDataRecord { Date = time.Date };
                    days.Add(time.Date, day);
                }

                if (d.et != null)
                {
                    // Running total: ET readings of 0.2 then 0.3 on one day send 0.2 and then 0.5
                    // to AI_ET, and day.ET ends at 0.5.
                    day.ET += d.et.Value;
                    daysWithET.Add(time.Date);
                    if (pars.AI_ET > 0)
                        samples.Add(Tuple.Create(time, pars.AI_ET, day.ET));
                }

                if (d.rainfall_mm != null)
                {
                    // Rain builds up the same way in PP and sends the running total to AI_Rain.
                    day.PP += d.rainfall_mm.Value;
                    if (pars.AI_Rain > 0)
                        samples.Add(Tuple.Create(time, pars.AI_Rain, day.PP));
                }

                // Each mapped channel whose reading is not null gets a sample at the reading's
                // time.
                foreach (var channel in channels)
                {
                    double? value = channel.Value(d);
                    if (value != null)
                        samples.Add(Tuple.Create(time, channel.Key, value.Value));
                }
            }

            // Inputs are updated before the records are returned, so an exception here means no
            // records are returned.
            await UpdateAnalogInputs(samples);

            // Days without ET are dropped even if rain was recorded.
            return days.Values.Where(r => daysWithET.Contains(r.Date)).ToList();
        }

        /// <summary>
        /// Stores each reading in its analog input's history (in field units) and takes the newest
        /// as the input's value.
        /// </summary>
        private static async Task UpdateAnalogInputs(List<Tuple<DateTime, int, double>> samples)
        {
            // Without any samples there is nothing to load or save.
            List<int> ids = samples.Select(s => s.Item2).Distinct().ToList();
            if (ids.Count == 0)
                return;

            AnalogInputSAL aiSal = new AnalogInputSAL();
            // A null result is treated as empty; every sample is then skipped and nothing is
            // logged to history.
            List<AI> ais = await aiSal.Get(ids) ?? new List<AI>();
            ChangeTrackingCollection<AI> tracker = new ChangeTrackingCollection<AI>(ais, false);

            // Grouping by Id and taking the first entry keeps ToDictionary from throwing on
            // duplicate ids. Both maps share the AI instances in ais, so changes made through
            // mapAI are what SaveFromField receives.
            Dictionary<int, AnalogInputBL> mapAIBL = ais.GroupBy(ai => ai.Id).ToDictionary(g => g.Key, g => new AnalogInputBL(g.First()));
            Dictionary<int, AI> mapAI = ais.GroupBy(ai => ai.Id).ToDictionary(g => g.Key, g => g.First());
            List<DataLoggerData> historyData = new List<DataLoggerData>();
            foreach (var sample in samples)
            {
                AI ai;
                // Samples for inputs the lookup did not return are skipped silently.
                if (!mapAI.TryGetValue(sample.Item2, out ai))
                    continue;

                // History and LastSample are kept in UTC.
                DateTime time = sample.Item1.ToUniversalTime();
                // Every sample becomes a history entry, converted to field units after a cast to
                // float.
                historyData.Add(new DataLoggerData
                {
                    Type = IccEntityType.AnalogInput,
                    Id = ai.Id,
                    Time = time,
                    Data = mapAIBL[ai.Id].GetFieldValue(Convert.ToSingle(sample.Item3))
                });

                // Only a strictly newer sample replaces the current value. With time-ordered
                // samples the last one wins, a duplicate timestamp keeps the first, and
                // re-sampling an older range leaves the current value alone.
                if ((ai.LastSample ?? DateTime.MinValue) < time)
                {
                    ai.LastSample = time;
                    AnalogInputBL.Update(ai, sample.Item3);
                }
            }

            if (historyData.Count > 0)
            {
                DataLogger_SAL dataLoggerSal = new DataLogger_SAL();
                await dataLoggerSal.UpdateReportMeterRecords(historyData);
            }

            // All loaded inputs are saved, even those no sample changed.
            await aiSal.SaveFromField(ais);
        }

        /// <summary>
        /// Null when the text is not JSON of that shape (an error page, say).
        /// </summary>
        private static T Parse<T>(string json) where T : class
        {
            try
            {
                // Only JsonException is caught; other exception types propagate.
                return JsonConvert.DeserializeObject<T>(json);
            }
            catch (JsonException ex)
            {
                SytarexLogging.MainLogErrorMessage(ex.ToString());
                return null;
            }
        }

        private static string getData(string serverAddress, string path, string apiKey, string apiSecret, string userName, string userPassword)
        {
            // A blank address falls back to the default.
            if (string.IsNullOrWhiteSpace(serverAddress))
                serverAddress = DefaultServerAddress;

            // This is a process-wide setting, applied again on every call.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

            string url = serverAddress.TrimEnd('/') + path;
            // The query string is cut off, so timestamps and offsets are not logged.
            SytarexLogging.MainLogDebugMessage($"Sample weather station: {url.Split('?')[0]}");

            using (WebClient client = new WebClient())
            {
                client.Encoding = Encoding.UTF8;
                // Null key or secret is sent as an empty header value.
                client.Headers["X-Api-Key"] = apiKey ?? string.Empty;
                client.Headers["X-Api-Secret"] = apiSecret ?? string.Empty;
                // Basic credentials are "user:password" in UTF-8 and Base64. A null user with
                // password "pw" encodes ":pw".
                client.Headers[HttpRequestHeader.Authorization] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes((userName ?? string.Empty) + ":" + (userPassword ?? string.Empty)));
                // WebClient throws WebException for an error status. SampleActual logs and
                // rethrows it, and GetStations lets it pass.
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
            // Normalized input: " ab12-cd34 " becomes "AB12CD34".
            license = license.Replace("-", string.Empty);
            license = license.Trim().ToUpper();

            ProjectSAL pSal = new ProjectSAL();
            Project p = await pSal.Get();
            // A system id of 0 means no code can be valid.
            int id = pSal.SystemId;
            if (id == 0)
                return false;

            // The expected code is the first 8 hex characters, upper-cased, of an MD5 over a fixed
            // prefix and suffix around the system id.
            string tmp = Utilities.CreateMD5("LICENSE_PREFIX_PLACEHOLDER" + id.ToString() + "LICENSE_SUFFIX_PLACEHOLDER");
            string expectedLicense = tmp.Substring(0, 8).ToUpper();
            return expectedLicense == license;
        }

        internal static async Task<bool> SetLicense(string licenseCode)
        {
            // Dashes are kept when storing. A stored code with dashes still passes, because
            // CheckLicense removes them before comparing.
            licenseCode = licenseCode.Trim().ToUpper();
            ProjectSAL pSal = new ProjectSAL();
            // Stored under "WS_Pridara", the same key GetLicenseCode reads.
            return await pSal.SetLicenseCode("WS_Pridara", licenseCode);
        }

        internal static async Task<string> GetLicenseCode()
        {
            ProjectSAL pSal = new ProjectSAL();
            return await pSal.GetLicense("WS_Pridara");
        }
    }
}
