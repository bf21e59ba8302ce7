/*
 * Reads NetSens weather-station data over HTTP and writes it into the application's analog inputs
 * and data-logger history. Sample checks the stored license, then calls SampleActual, which maps
 * the configured channels to AI ids and loads those AI objects. It then makes two requests through
 * getData. The daily-average request produces the returned records and the daily values for
 * DriverPars.ET. The raw-measurement request produces per-channel history rows, which are
 * converted through AnalogInputBL. At the end the history rows and the loaded AI objects are
 * saved. The static lastSampleDate is shared by every instance and remembers how far the previous
 * raw fetch reached for each set of credentials, so later runs resume from that point.
 */
using SYTAREX.Application;
using SYTAREX.Application.Helper;
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.External.WeatherStation;
using SYTAREX.Service.Interfaces;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Serialization;
using TrackableEntities.Client;
using SYTAREX.Resources;

namespace SYTAREX.External.WS.NetSens
{
    public class DriverActions : IDriverActions
    {
        /// <summary>
        /// The key is DriverPars.TextParameters + UserName + Password, and the value is the local
        /// time of the last raw measurement processed for that key.
        /// </summary>
        static Dictionary<string, DateTime> lastSampleDate = new Dictionary<string, DateTime>();
        /// <summary>
        /// Ignores its arguments and always returns DateTime.MinValue.
        /// </summary>
        public DateTime GetNextSample(IDriverData driverData, bool recalculate = false)
        {
            return DateTime.MinValue;
        }


        /// <summary>
        /// endDate is used only in the range check; the daily request always ends at today. The
        /// method throws ApplicationException when the driver is not a Driver, when no server
        /// address is set, or when startDate is after endDate.
        /// </summary>
        public async Task<List<WSDataRecord>> SampleActual(IDriverData driverData, DateTime startDate, DateTime endDate)
        {
            Driver driver = driverData as Driver;
            if (driver == null) throw new ApplicationException("Not Configured");
            if (string.IsNullOrWhiteSpace(driver.DriverPars.ServerAddress))
            {
                throw new ApplicationException("Not Configured - Weather Station NetSens server address");
            }
            if (startDate > endDate)
            {
                throw new ApplicationException("Please select valid date range");
            }

            // mapChannelToAI maps a sensor id to an AI id, and ais maps an AI id to its loaded AI,
            // which stays null until the load below.
            Dictionary<int, int> mapChannelToAI = new Dictionary<int, int>();
            Dictionary<int, AI> ais = new Dictionary<int, AI>();
            // A channel is mapped only when its AI id is positive and the channel is not mapped
            // yet, so the first slot wins. For example, if CH1 and CH2 are both 5, only AI_CH1 is
            // used. Several channels may point at one AI, which is why the later slots check ais
            // before adding.
            if (driver.DriverPars.AI_CH1 > 0 && !mapChannelToAI.ContainsKey(driver.DriverPars.CH1))
            {
                mapChannelToAI.Add(driver.DriverPars.CH1, driver.DriverPars.AI_CH1);
                ais.Add(driver.DriverPars.AI_CH1, null);
            }
            if (driver.DriverPars.AI_CH2 > 0 && !mapChannelToAI.ContainsKey(driver.DriverPars.CH2))
            {
                mapChannelToAI.Add(driver.DriverPars.CH2, driver.DriverPars.AI_CH2);
                if (!ais.ContainsKey(driver.DriverPars.AI_CH2))
                    ais.Add(driver.DriverPars.AI_CH2, null);
            }
            if (driver.DriverPars.AI_CH3 > 0 && !mapChannelToAI.ContainsKey(driver.DriverPars.CH3))
            {
                mapChannelToAI.Add(driver.DriverPars.CH3, driver.DriverPars.AI_CH3);
                if (!ais.ContainsKey(driver.DriverPars.AI_CH3))
                    ais.Add(driver.DriverPars.AI_CH3, null);
            }
            if (driver.DriverPars.AI_CH4 > 0 && !mapChannelToAI.ContainsKey(driver.DriverPars.CH4))
            {
                mapChannelToAI.Add(driver.DriverPars.CH4, driver.DriverPars.AI_CH4);
                if (!ais.ContainsKey(driver.DriverPars.AI_CH4))
                    ais.Add(driver.DriverPars.AI_CH4, null);
            }
            if (driver.DriverPars.AI_CH5 > 0 && !mapChannelToAI.ContainsKey(driver.DriverPars.CH5))
            {
                mapChannelToAI.Add(driver.DriverPars.CH5, driver.DriverPars.AI_CH5);
                if (!ais.ContainsKey(driver.DriverPars.AI_CH5))
                    ais.Add(driver.DriverPars.AI_CH5, null);
            }
            if (driver.DriverPars.AI_CH6 > 0 && !mapChannelToAI.ContainsKey(driver.DriverPars.CH6))
            {
                mapChannelToAI.Add(driver.DriverPars.CH6, driver.DriverPars.AI_CH6);
                if (!ais.ContainsKey(driver.DriverPars.AI_CH6))
                    ais.Add(driver.DriverPars.AI_CH6, null);
            }
            if (driver.DriverPars.AI_CH7 > 0 && !mapChannelToAI.ContainsKey(driver.DriverPars.CH7))
            {
                mapChannelToAI.Add(driver.DriverPars.CH7, driver.DriverPars.AI_CH7);
                if (!ais.ContainsKey(driver.DriverPars.AI_CH7))
                    ais.Add(driver.DriverPars.AI_CH7, null);
            }
            if (driver.DriverPars.AI_CH8 > 0 && !mapChannelToAI.ContainsKey(driver.DriverPars.CH8))
            {
                mapChannelToAI.Add(driver.DriverPars.CH8, driver.DriverPars.AI_CH8);
                if (!ais.ContainsKey(driver.DriverPars.AI_CH8))
                    ais.Add(driver.DriverPars.AI_CH8, null);
            }
            if (driver.DriverPars.AI_CH9 > 0 && !mapChannelToAI.ContainsKey(driver.DriverPars.CH9))
            {
                mapChannelToAI.Add(driver.DriverPars.CH9, driver.DriverPars.AI_CH9);
                if (!ais.ContainsKey(driver.DriverPars.AI_CH9))
                    ais.Add(driver.DriverPars.AI_CH9, null);
            }

            // Stays -1 unless the rain channel gets its own mapping. The raw pass sums this
            // channel's values per day instead of storing single readings.
            int rainChannel = -1;
            if (driver.DriverPars.AI_Rain > 0 && !mapChannelToAI.ContainsKey(driver.DriverPars.Rain))
            {
                mapChannelToAI.Add(driver.DriverPars.Rain, driver.DriverPars.AI_Rain);
                rainChannel = driver.DriverPars.Rain;
                if (!ais.ContainsKey(driver.DriverPars.AI_Rain))
                    ais.Add(driver.DriverPars.AI_Rain, null);
            }
            // The ET AI is loaded but not put into mapChannelToAI, so it is fed only from the
            // daily pass.
            if (driver .DriverPars.ET > 0)
            {
                if (!ais.ContainsKey(driver.DriverPars.ET))
                    ais.Add(driver.DriverPars.ET, null);
            }

            // AI ids the service does not return stay null in ais and are skipped in both passes.
            List<AI> aisList = new List<AI>();
            if (ais.Count > 0)
            {
                List<int> aisIds = ais.Keys.ToList();
                AnalogInputSAL aiSal = new AnalogInputSAL();
                aisList = await aiSal.Get(aisIds);
                foreach (AI ai in aisList)
                {
                    if (ais.ContainsKey(ai.Id))
                    {
                        ais[ai.Id] = ai;
                    }
                }
            }

            ChangeTrackingCollection<AI> tracker = new ChangeTrackingCollection<AI>(aisList);

            List<DataLoggerData> historyData = new List<DataLoggerData>();
            List<WSDataRecord> historyRecords = new List<WSDataRecord>();

            // Uses '.' as the decimal separator, so numbers from the server parse the same way
            // whatever the machine's culture is.
            CultureInfo provider = new CultureInfo(CultureInfo.InvariantCulture.LCID);
            provider.NumberFormat.NumberDecimalSeparator = ".";

            Dictionary<int, AnalogInputBL> mapAIBL = new Dictionary<int, AnalogInputBL>();

            string tzName = SYTAREX.Application.TimeUtils.GetCurentTimeZoneAsTZ();

            // First request: one average per day (day_average=1) from startDate's date to today,
            // in the local time zone. Each day then matches a local calendar date.
            string queryStringTemplate = driver.DriverPars.ServerAddress + "?username={0}&password={1}&start_date={2}&end_date={3}&station_id={4}&day_average=1&timezone={5}";
            string queryString = string.Format(queryStringTemplate, driver.DriverPars.UserName, driver.DriverPars.Password, startDate.Date.ToString("yyyy-MM-dd"), DateTime.Today.ToString("yyyy-MM-dd"), driver.DriverPars.Gateway, tzName);
            string data = string.Empty;
            try
            {
                data = getData(queryString);
            }
            catch (Exception ex)
            {
                SytarexLogging.MainLogErrorMessage("Sample failure for weather station " + driver.DriverPars.Gateway + " OF " + driver.DriverPars.UserName);
                SytarexLogging.MainLogErrorMessage(ex.ToString());
                throw ex;
            }
            try
            {
                // A null result, a non-"0" Errore, or a missing Stazione all end the sample. Two
                // known server messages are mapped to fixed texts, and any other message is passed
                // through as it is.
                Netsens result = XmlHelper.Deserialize<Netsens>(data);
                if (result == null)
                {
                    SytarexLogging.MainLogErrorMessage("Sample failure for weather station " + driver.DriverPars.Gateway + " OF " + driver.DriverPars.UserName);
                    SytarexLogging.MainLogErrorMessage("Cannot convert result to object");

                    throw new ApplicationException("Sample Failure");
                }
                if (result.Errore != "0")
                {
                    if (result.Messaggio == "autenticazione fallita")
                    {
                        throw new ApplicationException("Authentication Failure");
                    }
                    else if (result.Messaggio == "stazione non valida")
                    {
                        throw new ApplicationException("Unkown Gateway");
                    }
                    throw new ApplicationException(result.Messaggio);
                }
                if (result.Stazione == null)
                {
                    throw new ApplicationException("Stanzione data not found");
                }
                foreach (Unita unit in result.Stazione.Unita)
                {
                    // Only the unit whose Id equals the configured UnitId is read.
                    if (unit.Id != driver.DriverPars.UnitId.ToString())
                    {
                        continue;
                    }
                    foreach (Giorno date in unit.Giorno)
                    {
                        double? et = null;
                        double? rain = null;
                        DateTime time = DateTime.ParseExact(date.Data, "yyyy-MM-dd", provider);

                        // An id that cannot be parsed becomes 0, which never matches, because Rain
                        // must be positive here. The ET value comes from the sensor named "ET",
                        // whatever its id is.
                        foreach (Sensore sensor in date.Sensore)
                        {
                            int id = 0;
                            int.TryParse(sensor.Id, out id);
                            if (driver.DriverPars.Rain > 0 && id == driver.DriverPars.Rain)
                            {
                                double d;
                                if (double.TryParse(sensor.Cumulato, NumberStyles.Float | NumberStyles.AllowThousands, provider, out d))
                                {
                                    rain = d;
                                }
                            }
                            if (sensor.Nome == "ET")
                            {
                                double d;
                                if (double.TryParse(sensor.Cumulato, NumberStyles.Float | NumberStyles.AllowThousands, provider, out d))
                                {
                                    et = d;
                                }
                            }
                        }
                        // Days without a parsable ET value produce no record. A missing rain value
                        // is stored as 0.
                        if (et != null)
                        {
                            historyRecords.Add(new WSDataRecord() { Date = time, ET = et.GetValueOrDefault(), PP = rain.GetValueOrDefault() });
                            time = time.ToUniversalTime();
                            if (driver.DriverPars.ET != 0 && ais[driver.DriverPars.ET] != null)
                            {
                                DataLoggerData historyItem = new DataLoggerData();
                                historyItem.Type = IccEntityType.AnalogInput;
                                historyItem.Time = time;
                                historyItem.Data = et.GetValueOrDefault();

                                AI ai = ais[driver.DriverPars.ET];
                                AnalogInputBL aiBL;
                                // mapAIBL keeps one AnalogInputBL per AI id and is shared by both
                                // passes.
                                if (!mapAIBL.ContainsKey(driver.DriverPars.ET))
                                {
                                    aiBL = new AnalogInputBL(ai);
                                    mapAIBL.Add(driver.DriverPars.ET, aiBL);
                                }
                                else
                                {
                                    aiBL = mapAIBL[driver.DriverPars.ET];
                                }
                                historyItem.Data = (double)aiBL.GetFieldValue(Convert.ToSingle(historyItem.Data));


                                historyItem.Id = driver.DriverPars.ET;

                                // A day is applied only if it is not older than the AI's
                                // LastSample. Before 04:00 local time, a zero is stored at the
                                // start of today (UTC) and the AI is set to 0. Otherwise the AI
                                // gets the raw ET value, and no history row is added.
                                DateTime ls = ai.LastSample ?? DateTime.MinValue;
                                if (ls <= time)
                                {
                                    ai.LastSample = time;
                                    if (DateTime.Now.Hour < 4)
                                    {
                                        historyItem.Data = 0;
                                        historyItem.Time = DateTime.Today.ToUniversalTime();
                                        historyData.Add(historyItem);

                                        AnalogInputBL.Update(ai, 0);
                                    }
                                    else
                                    {
                                        AnalogInputBL.Update(ai, et.GetValueOrDefault());
                                    }
                                }
                            }
                        }
                    }
                }
                // The second pass runs only when at least one channel is mapped.
                if (mapChannelToAI.Count > 0)
                {
                    // By default the fetch starts two days back. Example: now is Tuesday 10:00 and
                    // startDate is Monday. A stored Monday 18:30 beats Sunday 00:00, and after the
                    // three-hour step below the start becomes Monday 00:00. For older startDates
                    // the stored value is neither read nor created.
                    DateTime fromTime = DateTime.Today.AddDays(-2);
                    string preview = driver.DriverPars.TextParameters + driver.DriverPars.UserName + driver.DriverPars.Password;
                    //If we already completed a consustive sample that finished at X, we should continue sampling from X or two days beofre sampling time, which ever is earlier
                    if ((DateTime.Now - startDate).TotalDays < 4)
                    {
                        if (lastSampleDate.ContainsKey(preview))
                        {
                            DateTime t = lastSampleDate[preview];
                            if (t > fromTime)
                            {
                                fromTime = t;
                            }
                        }
                        else
                        {
                            lastSampleDate.Add(preview, fromTime);
                        }
                    }
                    //since data is produced in local time which we do not know, we go three houres back again
                    fromTime = fromTime.AddHours(-3).Date;
                    // toTime is the last second of today. Both bounds are sent in UTC with
                    // timezone=utc, and day_average=0 asks for raw readings.
                    DateTime toTime = DateTime.Today.AddDays(1).AddSeconds(-1);
                    queryStringTemplate = driver.DriverPars.ServerAddress + "?username={0}&password={1}&start_date={2}&end_date={3}&station_id={4}&day_average=0&timezone=utc";
                    queryString = string.Format(queryStringTemplate, driver.DriverPars.UserName, driver.DriverPars.Password, fromTime.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss"), toTime.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss"), driver.DriverPars.Gateway);
                    data = string.Empty;
                    try
                    {
                        data = getData(queryString);
                    }
                    catch (Exception ex)
                    {
                        SytarexLogging.MainLogErrorMessage("Sample failure for weather station " + driver.DriverPars.Gateway + " OF " + driver.DriverPars.UserName);
                        SytarexLogging.MainLogErrorMessage(ex.ToString());
                        throw ex;
                    }
                    result = XmlHelper.Deserialize<Netsens>(data);
                    if (result == null)
                    {
                        SytarexLogging.MainLogErrorMessage("Sample failure for weather station " + driver.DriverPars.Gateway + " OF " + driver.DriverPars.UserName);
                        SytarexLogging.MainLogErrorMessage("Cannot convert result to object");

                        throw new ApplicationException("Sample Failure");
                    }
                    if (result.Errore != "0")
                    {
                        if (result.Messaggio == "autenticazione fallita")
                        {
                            throw new ApplicationException("Authentication Failure");
                        }
                        else if (result.Messaggio == "stazione non valida")
                        {
                            throw new ApplicationException("Unkown Gateway");
                        }
                        throw new ApplicationException(result.Messaggio);
                    }
                    if (result.Stazione == null)
                    {
                        throw new ApplicationException("Stanzione data not found");
                    }
                    foreach (Unita unit in result.Stazione.Unita)
                    {
                        if (unit.Id != driver.DriverPars.UnitId.ToString())
                        {
                            continue;
                        }
                        foreach (Sensore sensor in unit.Sensore)
                        {
                            // A non-numeric sensor id throws here and ends the whole sample
                            // through the outer catch.
                            int id = int.Parse(sensor.Id);
                            DateTime? lastDate = null;
                            double? lastValue = null;
                            double totalValue = 0;
                            foreach (Misura m in sensor.Misura)
                            {
                                // The reading is parsed as UTC and then moved to local time.
                                // fromTime follows every reading, so after the loops it holds the
                                // time of the last reading of the last sensor processed.
                                DateTime time = DateTime.ParseExact(m.Data + " " + m.Ora, "yyyy-MM-dd HH:mm:ss", provider, DateTimeStyles.AdjustToUniversal);
                                time = time.ToLocalTime();
                                fromTime = time;
                                double value = double.Parse(m.Valore, provider);
                                // totalValue is a running sum that restarts when the local date
                                // changes. Example: 0.2 at 23:50, 0.4 at 23:55 and 0.1 at 00:05
                                // give 0.2, 0.6 and 0.1.
                                if (lastDate == null || lastValue == null)
                                {
                                    lastValue = value;
                                    lastDate = time;
                                }
                                if (time.Date != (lastDate ?? DateTime.MinValue).Date)
                                {
                                    totalValue = 0;
                                }
                                totalValue += value;
                                lastValue = value;
                                lastDate = time.Date;
                                if (mapChannelToAI.ContainsKey(id))
                                {
                                    int aiId = mapChannelToAI[id];
                                    if (id == rainChannel)
                                    {
                                        //rain
                                        value = totalValue;
                                    }
                                    DataLoggerData historyItem = new DataLoggerData();
                                    historyItem.Type = IccEntityType.AnalogInput;
                                    historyItem.Time = time.ToUniversalTime();
                                    historyItem.Data = value;
                                    if (ais.ContainsKey(aiId))
                                    {
                                        AI ai = ais[aiId];
                                        // If the AI was not returned by the service, the reading
                                        // is dropped with no history row.
                                        if (ai == null) continue;
                                        AnalogInputBL aiBL;
                                        if (!mapAIBL.ContainsKey(aiId))
                                        {
                                            aiBL = new AnalogInputBL(ai);
                                            mapAIBL.Add(aiId, aiBL);
                                        }
                                        else
                                        {
                                            aiBL = mapAIBL[aiId];
                                        }
                                        // The stored history value is the GetFieldValue
                                        // conversion, passed through float.
                                        historyItem.Data = (double)aiBL.GetFieldValue(Convert.ToSingle(historyItem.Data));
                                    }
                                    historyItem.Id = aiId;
                                    historyData.Add(historyItem);
                                    if (ais.ContainsKey(aiId))
                                    {
                                        AI ai = ais[aiId];
                                        DateTime ls = ai.LastSample ?? DateTime.MinValue;
                                        // Only readings strictly newer than LastSample update the
                                        // AI, and the update uses value before the GetFieldValue
                                        // conversion.
                                        time = time.ToUniversalTime();
                                        if (ls < time)
                                        {
                                            ai.LastSample = time;
                                            AnalogInputBL.Update(ai, value);
                                        }
                                    }
                                }

                            }
                        }
                    }
                    // Written for every run that reaches this point. If no reading came back, the
                    // value is the computed start time.
                    lastSampleDate[preview] = fromTime;
                }
                // All history rows from both passes are written in one call.
                if (historyData.Count > 0)
                {
                    DataLogger_SAL dataLoggerSal = new DataLogger_SAL();
                    await dataLoggerSal.UpdateReportMeterRecords(historyData); //this is actual update
                }

                // Every loaded, non-null AI is saved, even if nothing changed in it.
                AnalogInputSAL aiSal = new AnalogInputSAL();
                List<AI> tmpAIs = new List<AI>();
                foreach (AI tmpAI in ais.Values)
                {
                    if (tmpAI != null)
                        tmpAIs.Add(tmpAI);
                }
                await aiSal.SaveFromField(tmpAIs); //this is actual update
            }
            catch (Exception ex)
            {
                // Errors already logged inside this block are logged a second time here, then
                // thrown again.
                SytarexLogging.MainLogErrorMessage("Update history failure for weather station " + driver.DriverPars.Gateway + " OF " + driver.DriverPars.UserName);
                SytarexLogging.MainLogErrorMessage(ex.ToString());
                throw ex;

            }
            // Only the daily records from the first request are returned.
            return historyRecords;
        }

        private string getData(string queryString)
        {
            try
            {
                // Sets the process-wide ServicePointManager protocol list on every call, before
                // any request is made.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

                // The password value in the query string is masked before the URL is logged.
                SytarexLogging.MainLogDebugMessage("Sample weather station: " + Regex.Replace(queryString ?? string.Empty, "password=[^&]*", "password=***"));
                using (WebClient client = new WebClient())
                {
                    // Blocks while the whole response downloads as a string.
                    return client.DownloadString(queryString);

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// The license is checked before anything else. A non-positive day count becomes 1, so the
        /// start is midnight N days ago and the end is now.
        /// </summary>
        public async Task<List<WSDataRecord>> Sample(IDriverData driverData, int numberOfDaysToSample)
        {
            if (!await CheckLicense())
            {
                throw new ApplicationException("No License");
            }
            if (numberOfDaysToSample <= 0)
                numberOfDaysToSample = 1;
            DateTime startSample = DateTime.Today.AddDays(-1 * numberOfDaysToSample);

            return await SampleActual(driverData, startSample, DateTime.Now);
        }

        /// <summary>
        /// Contains no await and returns the serialized parameters directly.
        /// </summary>
        public async Task<string> GetDriverParameters(IDriverData driverData)
        {
            Driver driver = driverData as Driver;
            return driver.DriverParametersText;
        }


        /// <summary>
        /// Reads the stored code and checks it against the current system id.
        /// </summary>
        internal static async Task<bool> CheckLicense()
        {
            string license = await GetLicenseCode();
            return await CheckLicense(license);
        }

        /// <summary>
        /// The input is normalized before comparing: dashes removed, then trimmed and upper-cased,
        /// so "ab12-cd34" becomes "AB12CD34". A system id of 0 always fails. The expected code is
        /// the first 8 characters of an MD5 of fixed text around the system id, upper-cased.
        /// </summary>
        internal static async Task<bool> CheckLicense(string license)
        {
            if (String.IsNullOrEmpty(license))
            {
                return false;
            }
            license = license.Replace("-", String.Empty);
            license = license.Trim().ToUpper();

            ProjectSAL pSal = new ProjectSAL();
            Project p = await pSal.Get();
            int id = pSal.SystemId;
            if (id == 0)
                return false;
            string tmp = Utilities.CreateMD5("H133" + id.ToString() + "WIQPABC");
            string expectedLicense = tmp.Substring(0, 8).ToUpper();
            if (expectedLicense == license)
            {
                return true;
            }
            return false;
        }

        internal static async Task<bool> SetLicense(string licenseCode)
        {
            // Dashes are kept when storing, because CheckLicense removes them before comparing.
            licenseCode = licenseCode.Trim().ToUpper();
            ProjectSAL pSal = new ProjectSAL();
            bool result= await pSal.SetLicenseCode("WS_NetSens", licenseCode);
            return result;
        }
        internal static async Task<string> GetLicenseCode()
        {
            ProjectSAL pSal = new ProjectSAL();
            // The code is stored and read under the key "WS_NetSens", the same key SetLicense
            // writes.
            string license= await pSal.GetLicense("WS_NetSens");
            return license;
        }

        /// <summary>
        /// Computes HMAC-SHA256 over the UTF-8 bytes of data, keyed by the UTF-8 bytes of key.
        /// BitConverter gives uppercase hex, so the result is 64 uppercase hex characters without
        /// separators.
        /// </summary>
        public static string GenerateHmacSHA256Signature(string data, string key)
        {
            try
            {
                byte[] keyByte = Encoding.UTF8.GetBytes(key);
                using (HMACSHA256 hmacsha256 = new HMACSHA256(keyByte))
                {
                    byte[] messageBytes = Encoding.UTF8.GetBytes(data);
                    byte[] hashmessage = hmacsha256.ComputeHash(messageBytes);
                    return BitConverter.ToString(hashmessage).Replace("-", string.Empty);
                }
            }
            catch (Exception ex)
            {
                throw  ex;
            }
        }
    }
}
