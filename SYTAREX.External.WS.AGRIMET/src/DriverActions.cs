/*
 * Fetches daily evapotranspiration and precipitation readings for one station from an HTTP service
 * and turns them into records in millimetres. Sample computes a window ending now and hands it to
 * SampleActual. SampleActual validates the driver and date range, builds the query string and
 * downloads the page through getData. It then has getDataLines cut out the text between the "BEGIN
 * DATA" marker and "END DATA" (or "Error:"), and parses each line after the two leading ones with
 * getLineData. Lines that fail the format checks are skipped rather than failing the request.
 */
namespace SYTAREX.External.WS.AGRIMET
{
    using SYTAREX.External.WeatherStation;
    using System;
    using System.Net;
    using System.IO;
    using SYTAREX.Application;
    using System.Threading.Tasks;
    using System.Collections.Generic;
    using System.Text;
    using System.Globalization;

    internal class DriverActions : IDriverActions
    {
        public DateTime GetNextSample(IDriverData driverData, bool recalculate = false)
        {
            // Returns DateTime.MinValue without looking at its arguments.
            return DateTime.MinValue;
        }

        /// <summary>
        /// Returns an array of ET and PPT readings
        /// </summary>
        /// <param name="driverData"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns>AgrimetWS ET and PCP readings for the date range</returns>
        public List<WSDataRecord> SampleActual(IDriverData driverData, DateTime startDate, DateTime endDate)
        {
            // Only the Driver type from this namespace is accepted; any other IDriverData, or
            // null, ends with "Not Configured".
            Driver driver = driverData as Driver;
            if (driver == null)
                throw new ApplicationException("Not Configured");
            
            // StationID defaults to an empty string in DriverParameters, so an unconfigured
            // station is caught here before any request is made.
            if (driver.DriverPars.StationID == string.Empty)
                throw new ApplicationException("Not Configured - Weather Station Id not selected");

            if (startDate > endDate)
                throw new ApplicationException("Please select valid date range");

            List<WSDataRecord> records = new List<WSDataRecord>();
            // The start and end dates are sent as two year/month/day groups, and month and day are
            // formatted without padding, so month 3 appears as "3"; three pcode values are
            // requested.
            string queryStringFormat = @"station={0}&year={1}&month={2}&day={3}&year={4}&month={5}&day={6}&pcode=ET&pcode=PP&pcode=PE";
            string queryString = string.Format(queryStringFormat,
                                               driver.DriverPars.StationID,
                                               startDate.Year, startDate.Month, startDate.Day,
                                               endDate.Year, endDate.Month, endDate.Day);

            string data = string.Empty;
            try
            {
                // The query is concatenated straight onto ServerAddress, so that address must
                // already end with the query separator.
                data = getData(driver.DriverPars.ServerAddress, queryString);
            }
            catch(Exception e)
            {
                throw e;
            }
            string[] lines = getDataLines(data);
            // Returns null, not an empty list, when the markers are missing or there is no line
            // after the two leading ones, so callers must handle null.
            if (lines == null || lines.Length < 3)
                return null;

            // first 2 lines are headers - skip them
            for (int i = 2; i < lines.Length; i++)
            {
                DateTime date;
                double etTalley;
                double ppTalley;
                if (getLineData(lines[i], out date, out etTalley, out ppTalley))
                {
                    // Readings arrive in inches and are converted to millimetres by UnitBL before
                    // being stored.
                    records.Add(new WSDataRecord()
                    {
                        Date = date,
                        ET = Application.UnitBL.Convert(Domain.Unit.Units.Inch, Domain.Unit.Units.Milimeter, etTalley),
                        PP = Application.UnitBL.Convert(Domain.Unit.Units.Inch, Domain.Unit.Units.Milimeter, ppTalley),
                    });
                }
            }

            return records;
        }

        /// <summary>
        /// Splits one comma-separated line, taking column 0 as the date, column 1 as ET and column
        /// 2 as precipitation, with column 3 used when column 2 is not numeric. It returns false
        /// when any check fails.
        /// </summary>
        private bool getLineData(string line, out DateTime date, out double et, out double pp)
        {
            date = DateTime.MinValue;
            et = -1;
            pp = -1;

            // Date ET PCP PCP
            //	    0	    1	    2	    3
            string[] vals = line.Split(',');
            if (vals.Length < 4)
                return false;

            if (vals[0].Length != 10)
                return false;

            string dt = vals[0];
            // The date is read as MM/DD/YYYY, with month at characters 0-1, day at 3-4 and year at
            // 6-9. int.Parse and the DateTime constructor throw on non-digits or out-of-range
            // parts, and nothing here catches that, so the exception leaves SampleActual.
            date = new DateTime(int.Parse(dt.Substring(6, 4)), int.Parse(dt.Substring(0, 2)), int.Parse(dt.Substring(3, 2)));

            string ET = vals[1];
            string PP = vals[2];
            string _PP = vals[3];

            if (!double.TryParse(ET, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out et))
                return false;

            if (!double.TryParse(PP, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out pp))
            {
                // The line is dropped only if neither precipitation column parses.
                if (!double.TryParse(_PP, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out pp))
                {
                    return false;
                }
            }

            return true;
        }

        private string[] getDataLines(string  data)
        {
            // find the relevant part of the data
            int s = data.IndexOf("BEGIN DATA");
            if (s < 0)
                return null;

            data = data.Substring(s);

            // The end marker is searched for only after the begin marker, so text earlier in the
            // page cannot cut the block short; "Error:" is the fallback end.
            int e = data.IndexOf("END DATA"); // find the end mark
            if (e < 0)
            {
                e = data.IndexOf("Error:");
                if (e < 0)
                {
                    return null;
                }
            }

            string dataOnly = data.Substring(0, e);
            string[] lines = dataOnly.Split('\n');
            return lines;
        }

        private string getData(string hostPath, string queryString)
        {
            string url = hostPath + queryString;

            try
            {
                if (System.Net.ServicePointManager.SecurityProtocol != SecurityProtocolType.SystemDefault)
                {
                    // ServicePointManager is process-wide, so any setting other than SystemDefault
                    // is replaced with TLS 1.2 alone for every later connection in the process.
                    System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                }

                using (WebClient wc = new WebClient())
                {
                    // DownloadString throws WebException on network or HTTP failures, and that
                    // exception propagates to SampleActual's caller.
                    return wc.DownloadString(url);
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Splits on spaces, tabs, CR and LF, with runs of separators collapsing, so "a  b\tc"
        /// gives three tokens and empty input gives an empty array.
        /// </summary>
        private string[] splitLine(string line)
        {
            List<string> result = new List<string>(10);
            StringBuilder sb = new StringBuilder(20);

            for (int i = 0; i < line.Length; i++)
            {
                if (line[i] != ' ' && line[i] != '\t' && line[i] != '\r' && line[i] != '\n')
                {
                    sb.Append(line[i]);
                }
                else
                {
                    if(sb.Length > 0)
                    {
                        result.Add(sb.ToString());
                        sb = new StringBuilder(20);
                    }
                }
            }

            // Flushes the final token when the line does not end with a separator.
            if(sb.Length > 0)
            {
                result.Add(sb.ToString());
            }

            return result.ToArray();
        }

        /// <summary>
        /// Reads a whole file from an FTP path as text in active mode without keep-alive, using an
        /// empty NetworkCredential.
        /// </summary>
        public static string Download(string ftpPath)
        {
            string content = string.Empty;

            var request = (FtpWebRequest)WebRequest.Create(ftpPath);
            request.Method = WebRequestMethods.Ftp.DownloadFile;

            request.UsePassive = false; //<== Important
            request.Credentials = new NetworkCredential();
            request.KeepAlive = false; //<== Important

            var response = (FtpWebResponse)request.GetResponse();
            using (Stream responseStream = response.GetResponseStream())
            {
                using (StreamReader r = new StreamReader(responseStream))
                {
                    content = r.ReadToEnd();
                    r.Close();
                }
                responseStream.Close();
            }
            response.Close();
            response = null;
            request = null;
            return content;

        }
        public async Task<List<WSDataRecord>> Sample(IDriverData driverData, int numberOfDaysToSample)
        {
            // Zero or negative counts are treated as one day.
            if (numberOfDaysToSample <= 0)
                numberOfDaysToSample = 1;

            // The window starts at midnight N days back and ends at the current time, so N = 3
            // covers three full days plus today so far.
            DateTime startSample = DateTime.Today.AddDays(-1 * numberOfDaysToSample);
            return SampleActual(driverData, startSample, DateTime.Now);
        }
        public async Task<string> GetDriverParameters(IDriverData driverData)
        {
            Driver driver = driverData as Driver;
            // Returns the XML produced by the Driver's DriverParametersText getter.
            return driver.DriverParametersText;
        }
    }
}
