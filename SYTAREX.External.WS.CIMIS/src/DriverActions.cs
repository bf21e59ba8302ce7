/*
 * Turns a date range into one request to the CIMIS data service, reads the JSON reply, and returns
 * one WSDataRecord per daily record that has an ETo value and a valid date. Sample asks for the
 * last few days up to today. SampleActual validates the driver, builds the URL with GetRequest,
 * downloads it with getData, and walks every provider's records, using GetValue for the numbers.
 * Nothing is written back to analog inputs.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SYTAREX.Application.Helper;
using SYTAREX.External.WeatherStation;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace SYTAREX.External.WS.CIMIS
{
    /// <summary>
    /// Reads the daily reference ET (ASCE ETo) and precipitation of one CIMIS station, in metric
    /// units, from the CIMIS data service: GET {server}?appKey=..&amp;targets={station}&amp;startDate=..
    /// &amp;endDate=..&amp;dataItems=day-asce-eto,day-precip&amp;unitOfMeasure=M. The reply lists the
    /// station's daily records under Data.Providers[].Records[], each value as {"Value": ...}.
    /// </summary>
    public class DriverActions : IDriverActions
    {
        /// <summary>
        /// Used when the parameters hold no server address.
        /// </summary>
        private const string DefaultServerAddress = "https://et.water.ca.gov/api/data";

        /// <summary>
        /// Returns DateTime.MinValue whatever the arguments are.
        /// </summary>
        public DateTime GetNextSample(IDriverData driverData, bool recalculate = false)
        {
            return DateTime.MinValue;
        }

        public async Task<List<WSDataRecord>> Sample(IDriverData driverData, int numberOfDaysToSample)
        {
            if (numberOfDaysToSample <= 0)
                numberOfDaysToSample = 1;

            // Zero or negative counts become one day. With 2, the range runs from midnight two
            // days ago to today's midnight.
            return await SampleActual(driverData, DateTime.Today.AddDays(-1 * numberOfDaysToSample), DateTime.Today);
        }

        public async Task<string> GetDriverParameters(IDriverData driverData)
        {
            Driver driver = driverData as Driver;
            return driver.DriverParametersText;
        }

        public async Task<List<WSDataRecord>> SampleActual(IDriverData driverData, DateTime startDate, DateTime endDate)
        {
            Driver driver = driverData as Driver;
            if (driver == null)
                throw new ApplicationException("Not Configured");
            // Zero or negative station numbers count as not configured.
            if (driver.DriverPars.StationID <= 0)
                throw new ApplicationException("Not Configured - Weather Station Id not selected");
            if (startDate > endDate)
                throw new ApplicationException("Please select valid date range");

            string data;
            try
            {
                data = getData(GetRequest(driver.DriverPars, startDate, endDate));
            }
            catch (Exception ex)
            {
                SytarexLogging.MainLogErrorMessage("Sample failure for weather station " + driver.DriverPars.StationID);
                SytarexLogging.MainLogErrorMessage(ex.ToString());
                // Download errors are logged with the station number and rethrown with their
                // original stack.
                throw;
            }

            JToken providers = null;
            try
            {
                // DateParseHandling.None keeps "Date" as its original text. Otherwise Json.NET
                // would turn it into a DateTime, and the string cast below would return a
                // culture-formatted text that the exact yyyy-MM-dd parse rejects.
                using (JsonTextReader reader = new JsonTextReader(new StringReader(data)) { DateParseHandling = DateParseHandling.None })
                {
                    providers = JToken.ReadFrom(reader).SelectToken("Data.Providers");
                }
            }
            catch (JsonException ex)
            {
                // A malformed reply is only logged here; providers stays null and the check below
                // reports the failure.
                SytarexLogging.MainLogErrorMessage(ex.ToString());
            }

            // A reply without a Data.Providers array, whether unparseable or shaped differently,
            // ends as "Sample Failure".
            if (providers == null || providers.Type != JTokenType.Array)
            {
                SytarexLogging.MainLogErrorMessage("Sample failure for weather station " + driver.DriverPars.StationID);
                throw new ApplicationException("Sample Failure");
            }

            List<WSDataRecord> records = new List<WSDataRecord>();
            // Records from all providers are merged in reply order, so several providers for one
            // station can yield several records for the same day.
            foreach (JToken record in providers.SelectTokens("[*].Records[*]"))
            {
                DateTime date;
                double? et = GetValue(record["DayAsceEto"]);
                // Records lacking an ETo value or a yyyy-MM-dd date are dropped. Missing
                // precipitation only turns into 0.
                if (et == null || !DateTime.TryParseExact((string)record["Date"], "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                    continue;

                records.Add(new WSDataRecord { Date = date, ET = et.Value, PP = GetValue(record["DayPrecip"]) ?? 0 });
            }

            return records;
        }

        /// <summary>
        /// A data item's Value; null when the item is missing or holds no number.
        /// </summary>
        private static double? GetValue(JToken item)
        {
            // Non-object items and items without "Value" both give null. So does a JSON null,
            // because its text is empty and fails to parse.
            JToken value = item == null || item.Type != JTokenType.Object ? null : item["Value"];
            double result;
            if (value == null || !double.TryParse(value.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out result))
                return null;
            return result;
        }

        private static string GetRequest(DriverParameters pars, DateTime startDate, DateTime endDate)
        {
            // A blank address falls back to the default service address.
            string server = string.IsNullOrWhiteSpace(pars.ServerAddress) ? DefaultServerAddress : pars.ServerAddress;
            // The application key is URL-escaped and a missing key is sent empty. Dates are always
            // formatted as yyyy-MM-dd.
            return string.Format(CultureInfo.InvariantCulture, "{0}?appKey={1}&targets={2}&startDate={3:yyyy-MM-dd}&endDate={4:yyyy-MM-dd}&dataItems=day-asce-eto,day-precip&unitOfMeasure=M",
                server, Uri.EscapeDataString(pars.AppKey ?? string.Empty), pars.StationID, startDate, endDate);
        }

        private static string getData(string url)
        {
            // Sets the allowed TLS versions on the process-wide ServicePointManager before the
            // request.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            // Only the part before '?' is logged, so the application key stays out of the log.
            SytarexLogging.MainLogDebugMessage($"Sample weather station: {url.Split('?')[0]}");

            using (WebClient client = new WebClient())
            {
                // The reply is decoded as UTF-8, and the Accept header asks for JSON.
                client.Encoding = Encoding.UTF8;
                client.Headers[HttpRequestHeader.Accept] = "application/json";
                return client.DownloadString(url);
            }
        }
    }
}
