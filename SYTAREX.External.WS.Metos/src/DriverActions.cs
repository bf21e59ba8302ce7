/*
 * Pulls recent readings from a remote weather-station web service and turns them into analog-input
 * history rows plus daily evapotranspiration and rain records. SampleActual does the work: it maps
 * station channel numbers to analog-input ids from the driver parameters and loads those inputs.
 * It then fetches JSON through either an HMAC-signed API or a query-string endpoint with user name
 * and password, and walks every record. Each mapped channel value is scaled through AnalogInputBL,
 * and the input's last sample is advanced. The history and inputs are saved only after parsing
 * completes. Sample gates SampleActual behind a license check that compares a stored code against
 * an MD5-derived value.
 */
using SYTAREX.External.WeatherStation;
using SYTAREX.Service.Interfaces;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using System.Dynamic;
using SAL = SYTAREX.Application;
using SYTAREX.Application;
using SYTAREX.Application.Helper;
using SYTAREX.Domain;
using System.Linq;
using SYTAREX.Common;

namespace SYTAREX.External.WS.Metos
{
    /// <summary>
    /// Driver actions for one weather-station type: sampling, parameter text, license handling and
    /// the raw HTTP calls the sampling uses.
    /// </summary>
    public class DriverActions : IDriverActions
    {
        /// <summary>
        /// Returns DateTime.MinValue for every input; no next-sample time is computed here.
        /// </summary>
        public DateTime GetNextSample(IDriverData driverData, bool recalculate = false)
        {            
            return DateTime.MinValue;
        }

        /// <summary>
        /// Returns one WSDataRecord per evapotranspiration value found. With the new API these come
        /// from the response's model section, with PP taken from the daily rain totals. Otherwise
        /// they come from column 1201 with PP left at 0. As side effects, it writes logger history
        /// for every mapped channel value and saves the loaded analog inputs. Configuration
        /// problems throw ApplicationException before any request is made.
        /// </summary>
        public async Task<List<WSDataRecord>> SampleActual(IDriverData driverData, DateTime startDate, DateTime endDate)
        {
            // The cast uses as, so any IDriverData that is not a Driver becomes null and is
            // reported as Not Configured by the next check.
            var driver = driverData as Driver;
            
            if (driver == null) { throw new ApplicationException("Not Configured"); }

            if (driver.DriverPars.StationID == string.Empty)
                throw new ApplicationException("Not Configured - Weather Station Id not selected");
            // Equal start and end dates pass; they give a zero-day window, which makes rowCount 0.
            if (startDate > endDate)
                throw new ApplicationException("Please select valid date range");
            //get private and public keys
            string publicKey = driver.DriverPars.PublicKey;
            string privateKey = driver.DriverPars.PrivateKey;
            // Keys are only demanded for the new API; the other branch authenticates with user
            // name and password in the query string instead.
            if (driver.DriverPars.UseNewAPI && (string.IsNullOrEmpty(privateKey) || string.IsNullOrEmpty(publicKey)))
                throw new ApplicationException("Please enter valid private and public key");

            //first find out who to issue the requests.
            Dictionary<int, int> mapChannelToAI = new Dictionary<int, int>();
            Dictionary<int, AI> ais = new Dictionary<int, AI>();
            // Slots CH1 to CH9 and Rain are each enabled when their AI id is above 0. The first
            // slot that claims a channel number wins, so a later slot with the same channel is
            // ignored. For example, if CH1 and CH2 are both 5, only AI_CH1 receives channel 5.
            if (driver.DriverPars.AI_CH1 > 0 && !mapChannelToAI.ContainsKey(driver.DriverPars.CH1))
            {
                mapChannelToAI.Add(driver.DriverPars.CH1, driver.DriverPars.AI_CH1);
                // No ContainsKey guard is needed here because ais is still empty; later slots need
                // one since several channels may feed the same AI id.
                ais.Add(driver.DriverPars.AI_CH1, null);
            }
            if (driver.DriverPars.AI_CH2 > 0 && !mapChannelToAI.ContainsKey(driver.DriverPars.CH2))
            {
                mapChannelToAI.Add(driver.DriverPars.CH2, driver.DriverPars.AI_CH2);
                if (!ais.ContainsKey(driver.DriverPars.AI_CH2))
                {
                    ais.Add(driver.DriverPars.AI_CH2, null);
                }                
            }
            if (driver.DriverPars.AI_CH3 > 0 && !mapChannelToAI.ContainsKey(driver.DriverPars.CH3))
            {
                mapChannelToAI.Add(driver.DriverPars.CH3, driver.DriverPars.AI_CH3);
                if (!ais.ContainsKey(driver.DriverPars.AI_CH3))
                {
                    ais.Add(driver.DriverPars.AI_CH3, null);
                }
            }
            if (driver.DriverPars.AI_CH4 > 0 && !mapChannelToAI.ContainsKey(driver.DriverPars.CH4))
            {
                mapChannelToAI.Add(driver.DriverPars.CH4, driver.DriverPars.AI_CH4);
                if (!ais.ContainsKey(driver.DriverPars.AI_CH4))
                {
                    ais.Add(driver.DriverPars.AI_CH4, null);
                }
            }
            
            if (driver.DriverPars.AI_CH5 > 0 && !mapChannelToAI.ContainsKey(driver.DriverPars.CH5))
            {
                mapChannelToAI.Add(driver.DriverPars.CH5, driver.DriverPars.AI_CH5);
                if (!ais.ContainsKey(driver.DriverPars.AI_CH5))
                {
                    ais.Add(driver.DriverPars.AI_CH5, null);
                }
            }
            if (driver.DriverPars.AI_CH6 > 0 && !mapChannelToAI.ContainsKey(driver.DriverPars.CH6))
            {
                mapChannelToAI.Add(driver.DriverPars.CH6, driver.DriverPars.AI_CH6);
                if (!ais.ContainsKey(driver.DriverPars.AI_CH6))
                {
                    ais.Add(driver.DriverPars.AI_CH6, null);
                }
            }
            if (driver.DriverPars.AI_CH7 > 0 && !mapChannelToAI.ContainsKey(driver.DriverPars.CH7))
            {
                mapChannelToAI.Add(driver.DriverPars.CH7, driver.DriverPars.AI_CH7);
                if (!ais.ContainsKey(driver.DriverPars.AI_CH7))
                {
                    ais.Add(driver.DriverPars.AI_CH7, null);
                }
            }
            if (driver.DriverPars.AI_CH8 > 0 && !mapChannelToAI.ContainsKey(driver.DriverPars.CH8))
            {
                mapChannelToAI.Add(driver.DriverPars.CH8, driver.DriverPars.AI_CH8);
                if (!ais.ContainsKey(driver.DriverPars.AI_CH8))
                {
                    ais.Add(driver.DriverPars.AI_CH8, null);
                }
            }
            if (driver.DriverPars.AI_CH9 > 0 && !mapChannelToAI.ContainsKey(driver.DriverPars.CH9))
            {
                mapChannelToAI.Add(driver.DriverPars.CH9, driver.DriverPars.AI_CH9);
                if (!ais.ContainsKey(driver.DriverPars.AI_CH9))
                {
                    ais.Add(driver.DriverPars.AI_CH9, null);
                }
            }
            // rainChannel stays -1 unless the Rain slot itself claims its channel. If a CHn slot
            // already took that channel number, values on it are stored as received rather than
            // replaced by the daily total. lastRain still accumulates, because that check compares
            // against DriverPars.Rain.
            int rainChannel = -1;
            if (driver.DriverPars.AI_Rain > 0 && !mapChannelToAI.ContainsKey(driver.DriverPars.Rain))
            {
                mapChannelToAI.Add(driver.DriverPars.Rain, driver.DriverPars.AI_Rain);
                rainChannel = driver.DriverPars.Rain;
                if (!ais.ContainsKey(driver.DriverPars.AI_Rain))
                {
                    ais.Add(driver.DriverPars.AI_Rain, null);
                }
            }                                        

            var aisList = new List<AI>();
            if (ais.Count > 0)
            {
                List<int> aisIds = ais.Keys.ToList();
                AnalogInputSAL aiSal = new AnalogInputSAL();
                // Only ids returned by Get receive an AI object; any requested id that is not
                // returned keeps its null entry in ais.
                aisList = await aiSal.Get(aisIds);
                foreach (var ai in aisList)
                {
                    if (ais.ContainsKey(ai.Id))
                    {
                        ais[ai.Id] = ai;
                    }
                }
            }
            TrackableEntities.Client.ChangeTrackingCollection<AI> tracker = new TrackableEntities.Client.ChangeTrackingCollection<AI>(aisList, false);

            var historyData = new List<DataLoggerData>();
            List<WSDataRecord> historyRecords = new List<WSDataRecord>();
            // The cast truncates TotalDays before the multiply, so partial days are dropped. For
            // example, a 1.625-day window gives 1, which gives 24 rows; the legacy request then
            // asks for 25. This value is used only by the legacy query.
            int rowCount = (int)(endDate - startDate).TotalDays * 24;

            // A culture with '.' as decimal separator is used for every number and date parse
            // below, so parsing does not depend on the server's locale.
            CultureInfo provider = new CultureInfo(CultureInfo.InvariantCulture.LCID);
            provider.NumberFormat.NumberDecimalSeparator = ".";

            // mapAIBL caches one AnalogInputBL per AI id, so the scaling object is built once per
            // input and not once per record.
            Dictionary<int, AnalogInputBL> mapAIBL = new Dictionary<int, AnalogInputBL>();
            // mapDateToRain maps a day to that day's accumulated rain. It is filled only in the
            // new-API branch and later paired with ETo values by day.
            Dictionary<DateTime, double> mapDateToRain = new Dictionary<DateTime, double>();
            if (driver.DriverPars.UseNewAPI)
            {
                // A configured ServerAddress replaces the default host; its trailing '/' is
                // trimmed because every path below starts with '/'.
                string apiAddress = string.IsNullOrEmpty(driver.DriverPars.ServerAddress) ? "https://api.fieldclimate.com" : driver.DriverPars.ServerAddress.TrimEnd('/');
                // One instant feeds both the signed text, in RFC 1123 UTC form, and the request
                // Date header, so the two agree.
                DateTime requestDate = DateTime.Now;
                string dateRfc1123 = requestDate.ToUniversalTime().ToString("R", CultureInfo.InvariantCulture);

                //first get the history
                string path = $"/data/{driver.DriverPars.StationID}/raw/last/300";
                // The signed text is method, path, date and public key joined with no separators.
                // The signed path omits the "/v1" prefix that getDataAPI adds to the URL.
                string contentToSign = "GET" + path + dateRfc1123 + publicKey;
                string signature = GenerateHmacSHA256Signature(contentToSign, privateKey);
                // BitConverter produces upper-case hex, so the signature is lower-cased before it
                // goes into the "hmac public:signature" header.
                signature = signature.ToLower().Trim();
                string authorizationString = "hmac " + publicKey + ":" + signature;
                string jsonData = getDataAPI(apiAddress, path, authorizationString, requestDate);

                try
                {
                    // The JSON is read as an ExpandoObject so fields are reached dynamically. If
                    // the data member is missing, the access throws; the catch further down logs
                    // it and rethrows.
                    dynamic dynObj = JsonConvert.DeserializeObject<ExpandoObject>(jsonData);
                    dynamic rds = dynObj.data;
                    DateTime? lastRainDate = null;
                    double? lastRain = null;
                    foreach (dynamic r in rds)
                    {
                        try
                        {
                            // A record with no date keeps DateTime.MinValue, so all undated
                            // records fall on the same day.
                            DateTime date1 = DateTime.MinValue;
                            if (r.date != null)
                            {
                                date1 = DateTime.ParseExact(r.date, "yyyy-MM-dd H:mm:ss", provider);
                            }

                            if (date1.Date != (lastRainDate ?? DateTime.MinValue).Date)
                            {
                                if (lastRainDate != null && lastRain != null)
                                {
                                    if (mapDateToRain.ContainsKey((lastRainDate ?? DateTime.MinValue).Date))
                                    {
                                        mapDateToRain[(lastRainDate ?? DateTime.MinValue).Date] = (double)lastRain;
                                    }
                                }
                                lastRainDate = date1;
                                // Rain is summed only for a day whose first record falls in hour
                                // 0. A day first seen later, such as the oldest partial day in the
                                // 300-record window, gets a null total, and its rain values are
                                // not reported.
                                if (date1.Hour == 0)
                                {
                                    lastRain = 0;
                                }
                                else
                                {
                                    lastRain = null;
                                }
                                if (!mapDateToRain.ContainsKey(date1))
                                {
                                    mapDateToRain.Add(date1, 0);
                                }
                            }

                            // Each field of the record is examined. Only keys ending in _avg,
                            // _last or _sum whose text before the first '_' is an integer count as
                            // channels; for example, a key "5_sum" gives channel 5.
                            foreach (dynamic kvp in r)
                            {                                
                                string name = kvp.Key as string;
                                dynamic v = kvp.Value;
                                string valueStr = v as string;
                                if (string.IsNullOrEmpty(name))
                                {
                                    continue;
                                }
                                int ch = 0;
                                if (!name.EndsWith("_avg") && !name.EndsWith("_last") && !name.EndsWith("_sum"))
                                {
                                    continue;
                                }
                                int pos = name.IndexOf("_");
                                if (pos < 1)
                                {
                                    continue;
                                }

                                name = name.Substring(0, pos);
                                if (!int.TryParse(name, out ch))
                                {
                                    continue;
                                }
                                double value;
                                if (!double.TryParse(valueStr, NumberStyles.Any, provider, out value))
                                {
                                    try
                                    {
                                        value = Convert.ToDouble(v);
                                    }
                                    catch {
                                        continue;
                                    }
                                }
                                // Every field on the Rain channel adds to the day's running total,
                                // whatever its suffix, and it does so before the stored value is
                                // chosen below.
                                if (ch == driver.DriverPars.Rain)
                                {
                                    if (lastRain != null)
                                    {
                                        lastRain += value;
                                    }
                                }
                                if (mapChannelToAI.ContainsKey(ch))
                                {
                                    // On the rain channel the stored value is the running day
                                    // total including this record, not the single reading. For
                                    // example, readings of 0.2 at 00:00 and 0.4 at 01:00 are
                                    // stored as 0.2 and then 0.6. When the total is null, the
                                    // field is skipped entirely.
                                    if (ch == rainChannel)
                                    {
                                        if (lastRain != null)
                                        {
                                            value = (double)lastRain;
                                        }
                                        else
                                        {
                                            continue;
                                        }
                                    }
                                    int aiId = mapChannelToAI[ch];


                                    DataLoggerData hd = new DataLoggerData();
                                    hd.Type = IccEntityType.AnalogInput;
                                    // ParseExact yields an unspecified-kind time, so
                                    // ToUniversalTime treats it as server-local time when
                                    // converting.
                                    hd.Time = date1.ToUniversalTime();
                                    hd.Data = value;
                                    // When the AI was requested, the raw reading is converted to a
                                    // field value through its cached AnalogInputBL; the value
                                    // passes through float on the way.
                                    if (ais.ContainsKey(aiId))
                                    {
                                        AI ai = ais[aiId];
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
                                        hd.Data = (double)aiBL.GetFieldValue(Convert.ToSingle(hd.Data));
                                    }
                                    hd.Id = aiId;
                                    historyData.Add(hd);
                                    // LastSample moves forward only when this record is newer than
                                    // the stored one, so out-of-order records never move it back.
                                    // The update passes the unscaled value, not hd.Data.
                                    if (ais.ContainsKey(aiId))
                                    {
                                        AI ai = ais[aiId];
                                        DateTime ls = ai.LastSample ?? DateTime.MinValue;
                                        if (ls < Utilities.GetUTC(date1))
                                        {
                                            ai.LastSample = Utilities.GetUTC(date1);
                                            AnalogInputBL.Update(ai, value);
                                        }
                                    }
                                }
                            }
                            
                        }
                        catch (Exception ex1)
                        {
                            // A failure in one record is logged, and the loop goes on with the
                            // next record.
                            SytarexLogging.MainLogErrorMessage("Parse failure for weather station " + driver.DriverPars.StationID + " OF " + driver.DriverPars.UserName);
                            SytarexLogging.MainLogErrorMessage(ex1.ToString());
                        }
                    }
                    // The last day has no following day change to trigger its write, so its total
                    // is stored here after the loop.
                    if (lastRainDate != null && lastRain != null)
                    {
                        if (mapDateToRain.ContainsKey((lastRainDate ?? DateTime.MinValue).Date))
                        {
                            mapDateToRain[(lastRainDate ?? DateTime.MinValue).Date] = (double)lastRain;
                        }
                    }

                    //then get the Evapotranspiration
                    try
                    {
                        // The extra.model section holds rows with a date and an ETo[mm] value.
                        // Failures in this section are only logged, so the history parsed above is
                        // still saved.
                        rds = dynObj.extra;
                        dynamic model = rds.model;
                        foreach (dynamic r in model)
                        {
                            DateTime? date = null;
                            double? eto = null;
                            foreach (dynamic d in r)
                            {
                                try
                                {
                                    // ExpandoObject members enumerate as KeyValuePair<string,
                                    // object>, so each entry is read by key.
                                    KeyValuePair<string, object> pair = d;
                                    if (pair.Key == "date")
                                    {
                                        string str = pair.Value as string;
                                        DateTime tmp = DateTime.MinValue;
                                        tmp = DateTime.ParseExact(str, "yyyy-MM-dd H:mm:ss", provider);
                                        ///substract one day to align to weather records above
                                        if(tmp.Hour == 0)
                                        {
                                            tmp = tmp.AddDays(-1);
                                        }
                                        date = tmp;                                        
                                        continue;
                                    }
                                    if (pair.Key == "ETo[mm]")
                                    {
                                        try
                                        {
                                            // An ETo value that cannot be converted becomes null,
                                            // so this row produces no WSDataRecord.
                                            eto = Convert.ToDouble(pair.Value);
                                        }
                                        catch (Exception ex)
                                        {
                                            eto = null;
                                        }
                                    }
                                }
                                catch (Exception ex1)
                                {
                                    SytarexLogging.MainLogErrorMessage("Parse failure for weather station " + driver.DriverPars.StationID + " OF " + driver.DriverPars.UserName);
                                    SytarexLogging.MainLogErrorMessage(ex1.ToString());
                                }
                            }
                            // A record is added only when both date and ETo were found. PP comes
                            // from the rain map for that day, or 0 when the day has no entry.
                            if (date != null && eto != null)
                            {
                                double pp = 0;
                                if (mapDateToRain.ContainsKey(((DateTime)date).Date))
                                    pp = mapDateToRain[((DateTime)date).Date];
                                historyRecords.Add(new WSDataRecord()
                                {
                                    Date = ((DateTime)date).Date,
                                    ET = (double)eto,
                                    PP = pp
                                });
                            }
                            // When channel 1201 is mapped to an input, ETo is also written as
                            // analog history for it. A missing date falls back to the current UTC
                            // time, and a missing ETo is written as 0.
                            if (mapChannelToAI.ContainsKey(1201))
                            {
                                int aiId = mapChannelToAI[1201];
                                DataLoggerData hd = new DataLoggerData();
                                hd.Type = IccEntityType.AnalogInput;
                                hd.Time = (date ?? DateTime.UtcNow).ToUniversalTime();
                                hd.Data = eto.GetValueOrDefault();
                                if (ais.ContainsKey(aiId))
                                {
                                    AI ai = ais[aiId];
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
                                    hd.Data = (double)aiBL.GetFieldValue(Convert.ToSingle(hd.Data));
                                }
                                hd.Id = aiId;
                                historyData.Add(hd);
                                if (ais.ContainsKey(aiId))
                                {
                                    AI ai = ais[aiId];
                                    DateTime ls = ai.LastSample ?? DateTime.MinValue;
                                    // LastSample is advanced only when the row had a date, even
                                    // though the history row above was written regardless.
                                    if (date != null && ls < Utilities.GetUTC((DateTime)date))
                                    {
                                        ai.LastSample = Utilities.GetUTC((DateTime)date);
                                        AnalogInputBL.Update(ai, eto.GetValueOrDefault());
                                    }
                                }
                            }
                            date = null;
                            eto = null;
                        }
                    }
                    catch (Exception ex1)
                    {
                        SytarexLogging.MainLogErrorMessage("Parse failure for weather station " + driver.DriverPars.StationID + " OF " + driver.DriverPars.UserName);
                        SytarexLogging.MainLogErrorMessage(ex1.ToString());
                    }
                }
                catch (Exception exx)
                {
                    SytarexLogging.MainLogErrorMessage("Update history failure for weather station " + driver.DriverPars.StationID + " OF " + driver.DriverPars.UserName);
                    SytarexLogging.MainLogErrorMessage(exx.ToString());
                    // Persistence happens after this point, so a parse failure here saves nothing
                    // from this run and is passed on to the caller.
                    throw exx;
                }
                // A second signed request asks for the Evapotranspiration model over the last 100
                // records. It is signed with POST and the same date as the first request.
                path = $"/data/{driver.DriverPars.StationID}/raw/last/100";
                contentToSign = "POST" + path + dateRfc1123 + publicKey;
                signature = GenerateHmacSHA256Signature(contentToSign, privateKey);
                signature = signature.ToLower().Trim();
                authorizationString = "hmac " + publicKey + ":" + signature;
                jsonData = postDataAPI(apiAddress, path, authorizationString, requestDate, "{ \"extra\": { \"model\": \"Evapotranspiration\"} }");

                try
                {
                    // History rows are written before the inputs, whose LastSample and values were
                    // changed while parsing.
                    if (historyData.Count > 0)
                    {
                        DataLogger_SAL dataLoggerSal = new DataLogger_SAL();
                        await dataLoggerSal.UpdateReportMeterRecords(historyData);
                    }

                    
                    AnalogInputSAL aiSal = new AnalogInputSAL();
                    await aiSal.SaveFromField(ais.Values.ToList());
                }
                catch (Exception exx)
                {
                    SytarexLogging.MainLogErrorMessage("Update history failure for weather station " + driver.DriverPars.StationID + " OF " + driver.DriverPars.UserName);
                    SytarexLogging.MainLogErrorMessage(exx.ToString());
                    throw exx;
                }
            }
            else
            {
                // The legacy endpoint takes credentials and the station name as escaped query
                // parameters, with group_code fixed at 1 and one more row than rowCount.
                string queryStringTemplate = "api/CIDIStationData/GetLast?user_name={0}&user_passw={1}&station_name={2}&group_code=1&row_count={3}";
                string queryString = string.Format(queryStringTemplate, Uri.EscapeDataString(driver.DriverPars.UserName ?? string.Empty), Uri.EscapeDataString(driver.DriverPars.Password ?? string.Empty), Uri.EscapeDataString(driver.DriverPars.StationID ?? string.Empty), rowCount + 1);
                string data = string.Empty;
                try
                {
                    //getting the history
                    data = getData(queryString);
                }
                catch (Exception ex)
                {
                    SytarexLogging.MainLogErrorMessage("Sample failure for weather station " + driver.DriverPars.StationID + " OF " + driver.DriverPars.UserName);
                    SytarexLogging.MainLogErrorMessage(ex.ToString());
                    throw ex;
                }

                try
                {
                    dynamic dynObj = JsonConvert.DeserializeObject<ExpandoObject>(data);
                    // Legacy rows sit under ReturnDataSet and carry their timestamp in f_date.
                    dynamic rds = dynObj.ReturnDataSet;
                    DateTime? lastRainDate = null;
                    double? lastRain = null;
                    foreach (dynamic r in rds)
                    {
                        try
                        {
                            DateTime date = DateTime.MinValue;
                            if (r.f_date != null)
                            {
                                date = DateTime.ParseExact(r.f_date, "yyyy-MM-dd H:mm:ss", provider);
                            }
                            // The day-change logic resets the running rain total as in the new-API
                            // branch. Here no daily map is written, and PP stays 0.
                            if (date.Date != (lastRainDate ?? DateTime.MinValue).Date)
                            {
                                lastRainDate = date;
                                if (date.Hour == 0)
                                {
                                    lastRain = 0;
                                }
                                else
                                {
                                    lastRain = null;
                                }
                            }

                            double et = 0;
                            double pp = 0;
                            // Each row whose sens_aver_1201_1201 value parses yields a record, so
                            // several hourly rows can share one Date. If a row lacks that field,
                            // the dynamic access throws and the whole row is logged and skipped.
                            if (double.TryParse(r.sens_aver_1201_1201, NumberStyles.Any, provider, out et))
                            {
                                historyRecords.Add(new WSDataRecord()
                                {
                                    Date = date.Date,
                                    ET = et,
                                    PP = pp
                                });
                            }

                            foreach (dynamic kvp in r)
                            {
                                string name = kvp.Key as string;
                                string valueStr = kvp.Value as string;
                                if (string.IsNullOrEmpty(name))
                                {
                                    continue;
                                }
                                int ch = 0;
                                // Legacy keys look like sens_aver_<ch>_..., sens_last_<ch>_... or
                                // sens_sum_<ch>_....
                                if (!name.StartsWith("sens_aver_") && !name.StartsWith("sens_last_") && !name.StartsWith("sens_sum_"))
                                {
                                    continue;
                                }
                                // Prefix lengths are 10 for sens_aver_ and sens_last_ and 9 for
                                // sens_sum_. For example, sens_aver_1201_1201 becomes 1201_1201
                                // and then 1201. If no '_' follows, Substring throws and the row
                                // is logged.
                                name = name.Substring(name.StartsWith("sens_sum_") ? 9 : 10);
                                name = name.Substring(0, name.IndexOf("_"));
                                if (!int.TryParse(name, out ch))
                                {
                                    continue;
                                }
                                double value;
                                // Legacy values must be parseable strings; unlike the new-API
                                // branch, there is no Convert fallback.
                                if (!double.TryParse(valueStr, NumberStyles.Any, provider, out value))
                                {
                                    continue;
                                }
                                if (ch == driver.DriverPars.Rain)
                                {
                                    if (lastRain != null)
                                    {
                                        lastRain += value;
                                    }
                                }
                                if (mapChannelToAI.ContainsKey(ch))
                                {
                                    int aiId = mapChannelToAI[ch];
                                    if (ch == rainChannel)
                                    {
                                        if (lastRain != null)
                                        {
                                            value = (double)lastRain;
                                        }
                                        else
                                        {
                                            continue;
                                        }
                                    }
                                    DataLoggerData hd = new DataLoggerData();
                                    hd.Type = IccEntityType.AnalogInput;
                                    hd.Time = date.ToUniversalTime();
                                    hd.Data = value;
                                    if (ais.ContainsKey(aiId))
                                    {
                                        AI ai = ais[aiId];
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
                                        hd.Data = (double)aiBL.GetFieldValue(Convert.ToSingle(hd.Data));
                                    }
                                    hd.Id = aiId;
                                    historyData.Add(hd);
                                    if (ais.ContainsKey(aiId))
                                    {
                                        AI ai = ais[aiId];
                                        DateTime ls = ai.LastSample ?? DateTime.MinValue;
                                        if (ls < Utilities.GetUTC(date))
                                        {
                                            ai.LastSample = Utilities.GetUTC(date);
                                            AnalogInputBL.Update(ai, value);
                                        }
                                    }
                                }
                            }
                            
                        }
                        catch (Exception ex1)
                        {
                            SytarexLogging.MainLogErrorMessage("Parse failure for weather station " + driver.DriverPars.StationID + " OF " + driver.DriverPars.UserName);
                            SytarexLogging.MainLogErrorMessage(ex1.ToString());
                        }
                    }
                    // Saving sits in the same try as parsing, so a storage failure is logged under
                    // the same message and rethrown.
                    if (historyData.Count > 0)
                    {
                        DataLogger_SAL dataLoggerSal = new DataLogger_SAL();
                        await dataLoggerSal.UpdateReportMeterRecords(historyData);
                    }

                    AnalogInputSAL aiSal = new AnalogInputSAL();
                    await aiSal.SaveFromField(ais.Values.ToList());
                }
                catch (Exception ex)
                {
                    SytarexLogging.MainLogErrorMessage("Update history failure for weather station " + driver.DriverPars.StationID + " OF " + driver.DriverPars.UserName);
                    SytarexLogging.MainLogErrorMessage(ex.ToString());
                    throw ex;
                }
            }
            // With the new API this list stays empty when the response has no usable model rows.
            return historyRecords;
        }

        /// <summary>
        /// Fetches a legacy query from a fixed host and returns the body as text; WebClient throws
        /// on a failed request.
        /// </summary>
        private string getData(string queryString)
        {
            try
            {
                // This assignment changes the protocol set for the whole process, not just this
                // call.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls11 | SecurityProtocolType.Tls | SecurityProtocolType.Tls12;

                string url = "https://www.fieldclimate.com/" + queryString;
                // Only the part before '?' is logged, so the credentials in the query string stay
                // out of the log.
                SytarexLogging.MainLogDebugMessage($"Sample weather station: {url.Split('?')[0]}");

                using (WebClient webClient = new WebClient())
                {
                    return webClient.DownloadString(url);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Sends a GET with the signed Authorization header and the same Date used in the
        /// signature, then reads the whole body. The URL inserts "/v1" between the host and the
        /// signed path.
        /// </summary>
        private string getDataAPI(string apiAddress, string queryString, string authorizationString, DateTime date)
        {
            try
            {
                string url = apiAddress + "/v1" + queryString;
                SytarexLogging.MainLogDebugMessage($"Sample weather station: {url}");

                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
                httpWebRequest.ContentType = "application/json; charset=utf-8";
                httpWebRequest.Method = "GET";
                httpWebRequest.Accept = "application/json";
                httpWebRequest.Headers.Add(HttpRequestHeader.Authorization, authorizationString);
                httpWebRequest.Date = date;
                httpWebRequest.AuthenticationLevel = System.Net.Security.AuthenticationLevel.None;

                // GetResponse throws a WebException when the server answers with an error status,
                // so the caller never sees an error body.
                WebResponse webResponse = httpWebRequest.GetResponse();
                string result = string.Empty;
                using (var streamReader = new StreamReader(webResponse.GetResponseStream()))
                {
                    result = streamReader.ReadToEnd();
                }
                return result;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Sends a JSON body with the signed Authorization header and Date. The URL here is
        /// apiAddress followed directly by the path.
        /// </summary>
        private string postDataAPI(string apiAddress, string queryString, string authorizationString, DateTime date, string data)
        {
            try
            {
                string url = apiAddress + queryString;
                SytarexLogging.MainLogDebugMessage($"Sample weather station: {url}");

                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
                httpWebRequest.ContentType = "application/json; charset=utf-8";
                httpWebRequest.Method = "POST";
                httpWebRequest.Accept = "application/json";
                httpWebRequest.Headers.Add(HttpRequestHeader.Authorization, authorizationString);
                httpWebRequest.Date = date;
                httpWebRequest.AuthenticationLevel = System.Net.Security.AuthenticationLevel.None;
                var bytes = Encoding.UTF8.GetBytes(data);
                // ContentLength is the UTF-8 byte count of the body, which equals the character
                // count only for ASCII text.
                httpWebRequest.ContentLength = bytes.Length;

                var stream = httpWebRequest.GetRequestStream();
                stream.Write(bytes, 0, data.Length);
                stream.Close();

                WebResponse webResponse = httpWebRequest.GetResponse();
                string result = string.Empty;
                using (var streamReader = new StreamReader(webResponse.GetResponseStream()))
                {
                    result = streamReader.ReadToEnd();
                }
                return result;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Checks the license before any request is made. It then samples from midnight N days back
        /// until now, with N forced to at least 1. For example, N=2 at 15:00 gives a window of
        /// 2.625 days, so the legacy branch requests 49 rows.
        /// </summary>
        public async Task<List<WSDataRecord>> Sample(IDriverData driverData, int numberOfDaysToSample)
        {
            if (!await CheckLicense())
            {
                throw new ApplicationException("No License");
            }


            if (numberOfDaysToSample <= 0) {numberOfDaysToSample = 1; }

            DateTime startSample = DateTime.Today.AddDays(-1 * numberOfDaysToSample);
            return await SampleActual(driverData, startSample, DateTime.Now);
        }

        /// <summary>
        /// Returns the stored parameter text. A non-Driver argument becomes null through the as
        /// cast and fails with a NullReferenceException.
        /// </summary>
        public async Task<string> GetDriverParameters(IDriverData driverData)
        {
            var driver = driverData as Driver;
            return driver.DriverParametersText;

        }

        /// <summary>
        /// Reads the stored license code for this driver and validates it against the current
        /// project.
        /// </summary>
        internal static async Task<bool> CheckLicense()
        {
            string license = await GetLicenseCode();
            return await CheckLicense(license);
        }

        /// <summary>
        /// Dashes and surrounding spaces are dropped and the code is upper-cased, so "ab12-cd34 "
        /// becomes AB12CD34. The expected code is the first 8 hex characters of an MD5 over fixed
        /// text around the project's SystemId, read after Get completes. A SystemId of 0 fails the
        /// check.
        /// </summary>
        internal static async Task<bool> CheckLicense(string license)
        {
            if (string.IsNullOrEmpty(license))
            {
                return false;
            }
            license = license.Replace("-", string.Empty);
            license = license.Trim().ToUpper();

            ProjectSAL pSal = new ProjectSAL();
            Project p = await pSal.Get();
            int k = pSal.SystemId;
            if (k == 0) return false; //Should not have happened here

            string tmp = Utilities.CreateMD5("LICENSE_PREFIX_PLACEHOLDER" + k.ToString() + "LICENSE_SUFFIX_PLACEHOLDER");
            string expectedLicense = tmp.Substring(0, 8).ToUpper();

            if (expectedLicense == license)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Stores the code trimmed and upper-cased but keeps any dashes, which CheckLicense removes
        /// when validating. The driver name must match the one GetLicenseCode reads.
        /// </summary>
        internal static async Task<bool> SetLicense(string licenseCode)
        {
            licenseCode = licenseCode.Trim().ToUpper();
            string driverName = "WS_Metos";
            ProjectSAL pSal = new ProjectSAL();
            bool result = await pSal.SetLicenseCode(driverName, licenseCode);
            return result;
        }
        /// <summary>
        /// Reads the code stored under the same driver name that SetLicense writes.
        /// </summary>
        internal static async Task<string> GetLicenseCode()
        {
            string driverName = "WS_Metos";
            ProjectSAL pSal = new ProjectSAL();
            string license = await pSal.GetLicense(driverName);
            return license;
        }

        /// <summary>
        /// Computes HMAC-SHA256 over the UTF-8 bytes of data, keyed with the UTF-8 bytes of key. It
        /// returns the 32-byte hash as 64 upper-case hex characters without dashes, and
        /// SampleActual lower-cases the result.
        /// </summary>
        public static string GenerateHmacSHA256Signature(string data, string key)
        {
            try
            {
                byte[] keyByte = new UTF8Encoding().GetBytes(key);

                using (var hmacsha256 = new HMACSHA256(keyByte))
                {
                    byte[] messageBytes = new UTF8Encoding().GetBytes(data);
                    byte[] hashmessage = hmacsha256.ComputeHash(messageBytes);
                    return BitConverter.ToString(hashmessage).Replace("-", string.Empty);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
