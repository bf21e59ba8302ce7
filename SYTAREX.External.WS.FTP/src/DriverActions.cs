/*
 * Reads a comma-separated log file from an FTP server and maps up to twelve configured columns to
 * analog inputs. New rows are stored as history, move each input's latest sample, and the loaded
 * inputs are saved. Before reading, it asks the chart service for the last stored point per input,
 * so rows already stored are skipped. After writing, it queries the stored history of the ET and
 * rain inputs again for every finished day and returns one record per day with hourly-summed
 * totals. Sample checks a stored license code before delegating. RootObject, ReturnDataSet and
 * ReturnParams are plain classes of string properties.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using SYTAREX.Application;
using SYTAREX.Application.Helper;
using SYTAREX.Common;
using SYTAREX.External.WeatherStation;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.ReportDef.ChartReport;
using System.Security.Cryptography;
using SYTAREX.Domain;

namespace SYTAREX.External.WS.FTP
{
    public class DriverActions : IDriverActions
    {
        /// <summary>
        /// Returns DateTime.MinValue whatever the arguments are.
        /// </summary>
        public DateTime GetNextSample(IDriverData driverData, bool recalculate = false)
        {
            return DateTime.MinValue;
        }

        /// <summary>
        /// Validates the driver, loads the inputs and their stored cutoffs, downloads and parses
        /// the file, writes history, and then rebuilds daily ET and rain totals from chart data.
        /// Errors after validation are logged with folder and user name and rethrown.
        /// </summary>
        public async Task<List<WSDataRecord>> SampleActual(IDriverData driverData, DateTime startDate, DateTime endDate)
        {
            Driver driver = driverData as Driver;
            if (driver == null)
            {
                throw new ApplicationException("Not Configured");
            }

            if (string.IsNullOrWhiteSpace(driver.DriverPars.ServerAddress))
            {
                throw new ApplicationException("Not Configured - Weather Station FTP server address");
            }

            if (startDate > endDate)
            {
                throw new ApplicationException("Please select valid date range");
            }

            // ET comes from the column numbered CH1 and rain starts as CH2. CH11 and then CH12
            // replace the rain column when their inputs are configured, so with both set, rain is
            // read from CH12.
            int rainChannel = driver.DriverPars.CH2;
            int etChannel = driver.DriverPars.CH1;

            // mapChannelToAI maps a 1-based file column to an AI id, and ais maps each AI id to
            // its entity, null until loaded. A column is taken only by the first channel that
            // names it, and only when that channel's AI id is positive. Two columns may share an
            // AI id, which then gets a single slot in ais.
            Dictionary<int, int> mapChannelToAI = new Dictionary<int, int>();
            Dictionary<int, SYTAREX.Domain.AI> ais = new Dictionary<int, AI>();

            // The first mapping needs no duplicate check on ais because ais is still empty.
            if (driver.DriverPars.AI_CH1 > 0 && !mapChannelToAI.ContainsKey(driver.DriverPars.CH1))
            {
                mapChannelToAI.Add(driver.DriverPars.CH1, driver.DriverPars.AI_CH1);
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

            if (driver.DriverPars.AI_CH10 > 0 && !mapChannelToAI.ContainsKey(driver.DriverPars.CH10))
            {
                mapChannelToAI.Add(driver.DriverPars.CH10, driver.DriverPars.AI_CH10);
                if (!ais.ContainsKey(driver.DriverPars.AI_CH10))
                {
                    ais.Add(driver.DriverPars.AI_CH10, null);
                }
            }

            if (driver.DriverPars.AI_CH11 > 0 && !mapChannelToAI.ContainsKey(driver.DriverPars.CH11))
            {
                mapChannelToAI.Add(driver.DriverPars.CH11, driver.DriverPars.AI_CH11);
                rainChannel = driver.DriverPars.CH11;
                if (!ais.ContainsKey(driver.DriverPars.AI_CH11))
                {
                    ais.Add(driver.DriverPars.AI_CH11, null);
                }
            }

            if (driver.DriverPars.AI_CH12 > 0 && !mapChannelToAI.ContainsKey(driver.DriverPars.CH12))
            {
                mapChannelToAI.Add(driver.DriverPars.CH12, driver.DriverPars.AI_CH12);
                rainChannel = driver.DriverPars.CH12;
                if (!ais.ContainsKey(driver.DriverPars.AI_CH12))
                {
                    ais.Add(driver.DriverPars.AI_CH12, null);
                }
            }

            List<AI> aisList = new List<AI>();
            List<DataLoggerData> historyData = new List<DataLoggerData>();

            List<WSDataRecord> historyRecords = new List<WSDataRecord>();
            // Keyed by AI id, this holds the time of the last stored chart point. File rows at or
            // before that time are skipped for that input.
            Dictionary<int, DateTime> lastRecordedHistory = new Dictionary<int, DateTime>();
            List<ChartElement> elements = new List<ChartElement>();
            // Maps an element's position in elements to its AI id. HistoryData is keyed by that
            // position in the lookups below.
            Dictionary<int, int> mapIdToElementIndex = new Dictionary<int, int>();

            try
            {
                if (ais.Count > 0)
                {
                    List<int> aisIds = ais.Keys.ToList();
                    AnalogInputSAL aiSal = new AnalogInputSAL();
                    // Only the ids the service returns fill their slots; the rest stay null.
                    aisList = await aiSal.Get(aisIds);
                    foreach (AI ai in aisList)
                    {
                        if (ais.ContainsKey(ai.Id))
                        {
                            ais[ai.Id] = ai;
                        }
                    }
                    ChartSAL service = new ChartSAL();
                    service.ForceServer = true;
                    foreach (AI ai in ais.Values)
                    {
                        ChartElement ce = new ChartElement();
                        ce.ElementId = ai.Id;
                        ce.ElementType = IccEntityType.AnalogInput;
                        ce.Property = 0;
                        elements.Add(ce);
                        // Positions match the order of ais.Values, so the first input becomes
                        // element 0, the next element 1, and so on.
                        mapIdToElementIndex.Add(elements.Count - 1, ai.Id);
                    }

                    await service.GetChartData(DateTime.Today.AddDays(1), DateTime.Today.AddDays(2), elements);

                    // A chart error ends the call with an empty list before the file is
                    // downloaded.
                    if (service.ErrorCode != SytarexServerErrorCodes.NoError)
                    {
                        return historyRecords;
                    }
                    foreach (int id in service.HistoryData.Keys)
                    {
                        if (service.HistoryData[id].Count == 0)
                            continue;
                        // The last point in the returned list becomes the cutoff for that input.
                        ChartPointData lastRecord = service.HistoryData[id].LastOrDefault();
                        if (mapIdToElementIndex.ContainsKey(id))
                        {
                            lastRecordedHistory.Add(mapIdToElementIndex[id], lastRecord.Time);
                        }
                    }
                }

                string fileContext = string.Empty;

                try
                {
                    // Joins server, folder and file with exactly one '/' between them. Server
                    // "S/", folder "data" and file "log.csv" give "S/data/log.csv", and folder
                    // "/data/" gives the same URL.
                    string fileURL = driver.DriverPars.ServerAddress.Trim();
                    if (fileURL.EndsWith("/"))
                    {
                        fileURL = fileURL.Substring(0, fileURL.Length - 1);
                    }
                    if (!driver.DriverPars.Folder.StartsWith("/"))
                    {
                        fileURL += "/";
                    }
                    fileURL += driver.DriverPars.Folder;
                    if (!fileURL.EndsWith("/"))
                    {
                        fileURL += "/";
                    }
                    fileURL += driver.DriverPars.FileName;

                    // ASCII transfer in active mode with the configured credentials. With
                    // UsePassive false, the server opens the data connection back to this machine.
                    FtpWebRequest request = (FtpWebRequest)WebRequest.Create(fileURL);
                    request.Method = WebRequestMethods.Ftp.DownloadFile;
                    request.Credentials = new NetworkCredential(driver.DriverPars.UserName, driver.DriverPars.Password);
                    request.UseBinary = false;
                    request.UsePassive = false;

                    using (Stream ftpStream = request.GetResponse().GetResponseStream())
                    using (StreamReader fileStream = new StreamReader(ftpStream))
                    {
                        fileContext = fileStream.ReadToEnd();
                    }
                }
                catch (Exception ex)
                {
                    SytarexLogging.MainLogErrorMessage("Sample failure for weather station " + driver.DriverPars.Folder + " OF " + driver.DriverPars.UserName);
                    SytarexLogging.MainLogErrorMessage(ex.ToString());
                    // Download errors are logged with folder and user name before they are
                    // rethrown.
                    throw ex;
                }

                CultureInfo provider = new CultureInfo(CultureInfo.InvariantCulture.LCID);
                provider.NumberFormat.NumberDecimalSeparator = ".";
       
                TrackableEntities.Client.ChangeTrackingCollection<AI> tracker = new TrackableEntities.Client.ChangeTrackingCollection<AI>(aisList, false);

                // Lines are split on '\n' only. A '\r' left by CRLF files ends up in the last
                // field, and the trimming applied to every field read removes it.
                string[] lines = fileContext.Split('\n');
                // FirstDataRow is 1-based. A file shorter than that returns an empty list and
                // writes nothing.
                if (lines.Length < driver.DriverPars.FirstDataRow)
                {
                    return historyRecords;
                }

                Dictionary<int, AnalogInputBL> mapAIBL = new Dictionary<int, AnalogInputBL>();
                // Collects the days whose ET and rain totals are rebuilt after the file has been
                // processed, each day at most once.
                List<DateTime> dateToCalculateET = new List<DateTime>();
                DateTime lastCalculatedDate = DateTime.MinValue;
                for (int i = driver.DriverPars.FirstDataRow - 1; i < lines.Length; i++)
                {
                    string[] fields = lines[i].Split(',');
                    // DateField is a 1-based column number. Rows with DateField unset or with too
                    // few fields are skipped.
                    if (driver.DriverPars.DateField <= 0 || fields.Length < driver.DriverPars.DateField)
                    {
                        continue;
                    }

                    string tmpStr = fields[driver.DriverPars.DateField - 1];
                    // Quotes become spaces and are trimmed away, so a quoted field reads the same
                    // as a bare one.
                    tmpStr = tmpStr.Replace('"', ' ');
                    tmpStr = tmpStr.Trim();

                    DateTime dateTime;
                    if (!DateTime.TryParseExact(tmpStr, "yyyy-MM-dd HH:mm:ss", provider, DateTimeStyles.None, out dateTime))
                    {
                        continue;
                    }

                    // The first dated row only sets the current day. A later row on another day
                    // queues every day from the current day up to, but not including, the row's
                    // day. Rows on day 3 followed by a row on day 5 therefore queue days 3 and 4.
                    if (lastCalculatedDate == DateTime.MinValue)
                    {
                        lastCalculatedDate = dateTime.Date;
                    }
                    else if (lastCalculatedDate != DateTime.MinValue && dateTime.Date != lastCalculatedDate)
                    {
                        for (DateTime d1 = lastCalculatedDate; d1 < dateTime.Date; d1 = d1.AddDays(1))
                        {
                            if (!dateToCalculateET.Contains(d1))
                            {
                                dateToCalculateET.Add(d1);
                            }
                        }
                    }
                    
                    // A row in the 23:00 hour queues its own day and makes it the current day. A
                    // final day with no 23:00 row and no later row is never queued.
                    if (dateTime.Hour == 23)
                    {
                        if (!dateToCalculateET.Contains(dateTime.Date))
                        {
                            dateToCalculateET.Add(dateTime.Date);
                        }
                        lastCalculatedDate = dateTime.Date;
                    }

                    foreach (int ch in mapChannelToAI.Keys)
                    {
                        // Channels beyond the row's field count are skipped for that row only.
                        if (ch <= 0 || fields.Length < ch)
                            continue;

                        int aiId = mapChannelToAI[ch];
                        if (!ais.ContainsKey(aiId))
                            continue;

                        var ai = ais[aiId];

                        // The cutoff is compared in UTC, so rows stored by an earlier run are not
                        // written twice.
                        if (lastRecordedHistory.ContainsKey(ai.Id) && lastRecordedHistory[ai.Id] >= dateTime.ToUniversalTime())
                            continue;

                        tmpStr = fields[ch - 1];
                        tmpStr = tmpStr.Replace('"', ' ');
                        tmpStr = tmpStr.Trim();

                        double tmpVal;
                        // Only a sign and a decimal point are accepted. Values with exponents or
                        // other characters are skipped for that channel.
                        if (!double.TryParse(tmpStr, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, provider, out tmpVal))
                            continue;
                        
                        DataLoggerData hd = new DataLoggerData();
                        hd.Type = IccEntityType.AnalogInput;
                        hd.Time = dateTime.ToUniversalTime();
                        hd.Data = tmpVal; 
                        if (ais.ContainsKey(aiId))
                        {
                            AnalogInputBL aiBL;
                            // One AnalogInputBL per input is cached and reused for every later
                            // row.
                            if (!mapAIBL.ContainsKey(aiId))
                            {
                                aiBL = new AnalogInputBL(ai);
                                mapAIBL.Add(aiId, aiBL);
                            }
                            else
                            {
                                aiBL = mapAIBL[aiId];
                            }
                            // History stores the scaled value from GetFieldValue, while
                            // AnalogInputBL.Update below receives the raw value.
                            hd.Data = aiBL.GetFieldValue(Convert.ToSingle(hd.Data));
                        }
                        hd.Id = aiId;
                        historyData.Add(hd);

                        DateTime ls = ai.LastSample ?? DateTime.MinValue;
                        // The latest sample moves only on a strictly newer time, so rows sharing a
                        // time update it once.
                        if (ls < hd.Time)
                        {
                            ai.LastSample = hd.Time;
                            AnalogInputBL.Update(ai, tmpVal);
                        }
                    }
                }

                // All new rows go to the data logger in one call after the whole file has been
                // parsed.
                if (historyData.Count > 0)
                {
                    DataLogger_SAL dataLoggerSal = new DataLogger_SAL();
                    await dataLoggerSal.UpdateReportMeterRecords(historyData);
                }

                {
                    AnalogInputSAL aiSal = new AnalogInputSAL();
                    List<AI> tmpAIs = new List<AI>();
                    // Every loaded input is saved, whether or not any row changed it.
                    foreach (AI tmpAI in ais.Values)
                    {
                        if (tmpAI != null)
                            tmpAIs.Add(tmpAI);
                    }
                    await aiSal.SaveFromField(tmpAIs);
                }

                // A fresh element list of at most two entries. etId and rainId record the
                // positions of the ET and rain inputs, which is how their HistoryData entries are
                // recognized, and stay -1 when that input is not mapped.
                elements = new List<ChartElement>();
                int etId = -1;
                int rainId = -1;

                if (etChannel > 0)
                {
                    if (mapChannelToAI.ContainsKey(etChannel))
                    {
                        int aiId = mapChannelToAI[etChannel];
                        ChartElement ce = new ChartElement();
                        ce.ElementId = aiId;
                        ce.ElementType = IccEntityType.AnalogInput;
                        ce.Property = 0;
                        elements.Add(ce);
                        etId = elements.Count - 1;
                    }
                }

                if (rainChannel > 0)
                {
                    if (mapChannelToAI.ContainsKey(rainChannel))
                    {
                        int aiId = mapChannelToAI[rainChannel];
                        ChartElement ce = new ChartElement();
                        ce.ElementId = aiId;
                        ce.ElementType = IccEntityType.AnalogInput;
                        ce.Property = 0;
                        elements.Add(ce);
                        rainId = elements.Count - 1;
                    }
                }

                if (elements.Count > 0)
                {
                    // Each queued day is read from 00:00:00 to 23:59:59. A chart error returns the
                    // records built so far.
                    foreach (DateTime d in dateToCalculateET)
                    {
                        ChartSAL service = new ChartSAL();
                        service.ForceServer = true;
                        await service.GetChartData(d.Date, d.AddDays(1).AddSeconds(-1), elements);
                        if (service.ErrorCode != SytarexServerErrorCodes.NoError)
                        {
                            return historyRecords;
                        }
                        double totalET = 0;
                        double totalRain = 0;
                        foreach (int id in service.HistoryData.Keys)
                        {
                            if (service.HistoryData[id].Count == 0)
                                continue;
                            if (id == etId)
                            {
                                var history = service.HistoryData[id];
                                // Points are sorted by time and summed once per clock hour,
                                // keeping the first point of each hour. Points at 10:00, 10:30 and
                                // 11:00 with values 0.1, 0.2 and 0.3 give a total of 0.4.
                                history.Sort((a, b) => a.Time.CompareTo(b.Time));
                                DateTime lastDateTime = DateTime.MinValue;
                                foreach (var hd in history)
                                {
                                    if (lastDateTime.Date == hd.Time.Date && lastDateTime.Hour == hd.Time.Hour)
                                        continue;
                                    lastDateTime = hd.Time;
                                    totalET += hd.Value;
                                }
                            }
                            if (id == rainId)
                            {
                                var history = service.HistoryData[id];
                                history.Sort((a, b) => a.Time.CompareTo(b.Time));
                                DateTime lastDateTime = DateTime.MinValue;
                                foreach (var hd in history)
                                {
                                    if (lastDateTime.Date == hd.Time.Date && lastDateTime.Hour == hd.Time.Hour)
                                        continue;
                                    lastDateTime = hd.Time;
                                    totalRain += hd.Value;
                                }
                            }
                        }
                        // Every queued day yields a record, with totals of 0 when no points came
                        // back.
                        historyRecords.Add(new WSDataRecord()
                        {
                            Date = d.Date,
                            ET = totalET,
                            PP = totalRain
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                SytarexLogging.MainLogErrorMessage("Update history failure for weather station " + driver.DriverPars.Folder + " OF " + driver.DriverPars.UserName);
                SytarexLogging.MainLogErrorMessage(ex.ToString());
                throw ex;
            }
            return historyRecords;
        }

        /// <summary>
        /// Downloads a URL as a string, logging the full address first.
        /// </summary>
        string getData(string queryString)
        {
            try
            {
                SytarexLogging.MainLogDebugMessage("Sample weather station: " + queryString);

                using (WebClient client = new WebClient())
                {
                    return client.DownloadString(queryString);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// A missing or mismatching license code stops sampling before anything is read.
        /// </summary>
        public async Task<List<WSDataRecord>> Sample(IDriverData driverData, int numberOfDaysToSample)
        {

            if (!await CheckLicense())
            {
                throw new ApplicationException($"No License");
            }

            // Zero or negative counts become one day.
            if (numberOfDaysToSample <= 0)
                numberOfDaysToSample = 1;

            DateTime startSample = DateTime.Today.AddDays(-1 * numberOfDaysToSample);
            return await SampleActual(driverData, startSample, DateTime.Now);
        }

        public async Task<string> GetDriverParameters(IDriverData driverData)
        {
            Driver driver = driverData as Driver;
            // Expects a Driver; any other IDriverData gives null here.
            return driver.DriverParametersText;
        }

        #region

        /// <summary>
        /// Reads the code stored under "WS_NetSens" and checks it against the value derived from
        /// this project.
        /// </summary>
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
            // Dashes are removed before trimming and uppercasing, so codes entered with or without
            // separators compare the same.
            license = license.Replace("-", string.Empty);
            license = license.Trim().ToUpper();
            ProjectSAL pSal = new ProjectSAL();
            Project p = await pSal.Get();
            int k = pSal.SystemId;
            // A project without a SystemId fails the check.
            if (k == 0)
                return false;
            // The expected code is the first eight characters of Utilities.CreateMD5 over fixed
            // text around the SystemId, uppercased.
            string tmp = Utilities.CreateMD5("H133" + k + "WIQPABC");
            string expectedLicense = tmp.Substring(0, 8).ToUpper();

            if (expectedLicense == license)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        internal static async Task<bool> SetLicense(string licenseCode)
        {
            // Stores the code trimmed and uppercased but keeps its dashes, which CheckLicense
            // removes on read.
            licenseCode = licenseCode.Trim().ToUpper();
            ProjectSAL pSal = new ProjectSAL();
            bool result = await pSal.SetLicenseCode("WS_NetSens", licenseCode);
            return result;
        }

        internal static async Task<string> GetLicenseCode()
        {
            ProjectSAL pSal = new ProjectSAL();
            string license = await pSal.GetLicense("WS_NetSens");
            return license;
        }

        #endregion

        /// <summary>
        /// Computes HMAC-SHA256 of the UTF-8 data keyed with the UTF-8 key, returned as 64
        /// uppercase hex characters without dashes.
        /// </summary>
        public static string GenerateHmacSHA256Signature(string data, string key)
        {
            try
            {
                byte[] keyBytes = Encoding.UTF8.GetBytes(key);

                using (HMACSHA256 hmac = new HMACSHA256(keyBytes))
                {
                    byte[] dataBytes = Encoding.UTF8.GetBytes(data);
                    byte[] signatureBytes = hmac.ComputeHash(dataBytes);
                    return BitConverter.ToString(signatureBytes).Replace("-", string.Empty);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }

    /// <summary>
    /// Plain classes with string properties; no parsing or conversion happens in them.
    /// </summary>
    public class RootObject
    {
        public List<ReturnDataSet> ReturnDataSet { get; set; }
        public ReturnParams ReturnParams { get; set; }
    }

    public class ReturnDataSet
    {
        public string f_date { get; set; }
        public string sens_aver_1_600 { get; set; }
        public string sens_sum_5_6 { get; set; }
        public string sens_aver_6_5 { get; set; }
        public string sens_max_6_5 { get; set; }
        public string sens_last_7_7 { get; set; }
        public string sens_aver_22_506 { get; set; }
        public string sens_min_22_506 { get; set; }
        public string sens_max_22_506 { get; set; }
        public string sens_aver_23_507 { get; set; }
        public string sens_aver_26_21 { get; set; }
        public string sens_min_26_21 { get; set; }
        public string sens_aver_1201_1201 { get; set; }
    }

    public class ReturnParams
    {
        public string row_count { get; set; }
        public string dt_from { get; set; }
        public string dt_to { get; set; }
        public string min_date { get; set; }
        public string max_date { get; set; }
    }
}
