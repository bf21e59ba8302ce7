/*
 * Fetches a weekly report for one station and turns its rows into dated ET and rain records.
 * Sample picks a start date and calls SampleActual, which validates the settings and queries a
 * range starting seven days before the end date. getData loads the weekly page, takes a report id
 * from its FileDownload link and downloads that file. getDataLines cuts the text at "Data" and
 * splits it into lines, and each row then goes through splitLine and getLineData. SampleActual
 * stores driverData and sampleEndDate in fields before the helpers run, because the helpers read
 * them.
 */
namespace SYTAREX.External.WS.MeteoTech
{
    using SYTAREX.External.WeatherStation;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Net;
    using System.Text;
    using System.Threading.Tasks;

    internal class DriverActions : IDriverActions
    {
        private Driver driverData;
        /// <summary>
        /// Set by each SampleActual call to the end date's date part. getLineData takes the row
        /// year from it, because rows carry only day and month.
        /// </summary>
        private DateTime sampleEndDate = DateTime.Today;

        public DateTime GetNextSample(IDriverData driverData, bool recalculate = false)
        {
            return DateTime.MinValue;
        }

        public Driver DriverData
        {
            get { return driverData; }
            set { driverData = value; }
        }

        public List<WSDataRecord> SampleActual(IDriverData driverData, DateTime startDate, DateTime endDate)
        {
            // A non-Driver argument casts to null and is rejected by the next check.
            DriverData = driverData as Driver;

            if (this.driverData == null)
            {
                throw new ApplicationException("Not Configured");
            }

            if (this.driverData.DriverPars.StationID == string.Empty)
            {
                throw new ApplicationException("Not Configured - Weather Station Id not selected");
            }

            if (startDate > endDate)
            {
                throw new ApplicationException("Please select valid date range");
            }

            List<WSDataRecord> wsDataRecords = new List<WSDataRecord>();
            sampleEndDate = endDate.Date;
            // The passed startDate is used only for the range check above; the query always starts
            // seven days before endDate. For example, an end date of the 5th of March gives a
            // start of the 26th of February, and the query sends day=26 and month=2.
            startDate = endDate.Date.AddDays(-7); // We must download 7 days

            // http://meteo-tech.co.il/negev/negev_weekly.asp?day=1&month=1&year=2017&station=28
            string queryStringFormat = "day={0}&month={1}&year={2}&station={3}";
            string queryString = string.Format(queryStringFormat, startDate.Day, startDate.Month, startDate.Year, this.driverData.DriverPars.StationID);
            string data = string.Empty;

            try
            {
                data = getData(queryString);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            string[] dataLines = getDataLines(data);

            // A missing "Data" marker, an empty download or fewer than five lines returns null
            // rather than an empty list.
            if (dataLines == null || dataLines.Length < 5)
            {
                return null;
            }

            // Skip the titles
            for (int lineIndex = 4; lineIndex < dataLines.Length; lineIndex++)
            {
                DateTime lineDate;
                double lineET, lineRain;

                // Rows that getLineData rejects are skipped without error, so the summary line and
                // the trailing empty line drop out.
                if (getLineData(dataLines[lineIndex], out lineDate, out lineET, out lineRain))
                {
                    wsDataRecords.Add(new WSDataRecord()
                    {
                        Date = lineDate,
                        ET = lineET,
                        PP = lineRain
                    });
                }
            }

            return wsDataRecords;
        }

        private bool getLineData(string line, out DateTime date, out double et, out double pp)
        {
            // These are the values returned on failure; callers must check the return value before
            // using them.
            date = DateTime.MinValue;
            et = -1;
            pp = -1;

            //66.83    -501  -237  -13700   0.0  -0.1 -8.70 -45.00  14.0 0.1  13.6  4.1  0.10  5/1
            string[] lineParts = splitLine(line);

            // Each line must have at least ETField or RainField values for each line
            if (driverData.DriverPars.ETField > 0 && lineParts.Length <= driverData.DriverPars.ETField)
            {
                // Column indexes are zero-based positions in the split row, and position 0 is the
                // date. A row too short for an enabled column is rejected before that column is
                // read below. An index of 0 or less disables the column.
                return false;
            }

            if (driverData.DriverPars.RainField > 0 && lineParts.Length <= driverData.DriverPars.RainField)
            {
                return false;
            }

            // The first token must be exactly five characters: the day is read from characters 0-1
            // and the month from 3-4, and the separator is not checked. "05/01" gives day 5, month
            // 1. A token like "66.83" passes the length test but fails here because month 83 is
            // out of range.
            if (lineParts.Length == 0 || lineParts[0].Length != 5)
            {
                return false;
            }

            string dateString = lineParts[0];
            int dataMonth, dataDay;
            if (!int.TryParse(dateString.Substring(3, 2), out dataMonth) || !int.TryParse(dateString.Substring(0, 2), out dataDay) || dataMonth < 1 || dataMonth > 12)
            {
                return false;
            }

            int year = sampleEndDate.Year;

            // Rows carry no year, so December rows in a week ending before December are put in the
            // previous year; this handles a week that spans New Year.
            if (dataMonth == 12 && sampleEndDate.Month < 12)
            {
                year--;
            }

            // The day is checked against the chosen year, so "29/02" is accepted only in a leap
            // year.
            if (dataDay < 1 || dataDay > DateTime.DaysInMonth(year, dataMonth))
            {
                return false;
            }

            date = new DateTime(year, dataMonth, dataDay);

            // Check data
            if (driverData.DriverPars.ETField > 0)
            {
                // Parsing uses the invariant culture with thousands separators allowed, so
                // "1,234.5" reads as 1234.5.
                string ETString = lineParts[driverData.DriverPars.ETField];
                // Save data
                if (!double.TryParse(ETString, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out et))
                {
                    return false;
                }
            }
            else
            {
                // When the ET column is disabled the value is 0.0 and the row is still accepted.
                // Rain below works the same way.
                et = 0.0;
            }

            if (driverData.DriverPars.RainField > 0)
            {
                string RainString = lineParts[driverData.DriverPars.RainField];
                // Save data
                if (!double.TryParse(RainString, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out pp))
                {
                    return false;
                }
            }
            else
            {
                pp = 0.0;
            }

            return true;
        }

        private string[] getDataLines(string data)
        {
            // Skip the start text, go the the start of the table
            int startIndex = data.IndexOf("Data");
            // Looks for the first case-sensitive "Data" anywhere in the text. Everything before it
            // is dropped, so lines[0] begins at that marker.
            if (startIndex < 0)
            {
                return null;
            }

            data = data.Substring(startIndex);
            // Splitting is on '\n' only. A trailing '\r' stays on each line, but splitLine treats
            // it as whitespace.
            string[] lines = data.Split(new char[] { '\n' });
            /* lines.Length - last is empty line, second from the end is a summary - oxygen/ hours*/

            return lines;
        }

        private string getData(string queryString)
        {
            string data;

            try
            {
                using (WebClient client = new WebClient())
                {
                    // The parts are joined with no separator, so ServerAddress must end with a
                    // slash.
                    data = client.DownloadString(driverData.DriverPars.ServerAddress + "negev_weekly.asp?" + queryString);

                    int linkPosition = data.IndexOf("onClick=\"FileDownload");
                    // The report id is the text between the first "(" after the marker and the
                    // next ")". For example, FileDownload(123) would give client/weekly_123.asc. A
                    // marker found at index 0 fails the > 0 test and counts as no link.
                    if (linkPosition > 0)
                    {
                        data = data.Substring(linkPosition);
                        linkPosition = data.IndexOf("(");
                        data = data.Substring(linkPosition + 1);

                        linkPosition = data.IndexOf(")");
                        data = data.Substring(0, linkPosition);
                        string link = driverData.DriverPars.ServerAddress + "client/weekly_" + data + ".asc";
                        data = client.DownloadString(link);
                    }
                    else
                    {
                        // With no link the empty result reaches getDataLines, which returns null,
                        // and SampleActual then returns null.
                        data = string.Empty;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return data;
        }

        /// <summary>
        /// Splits on spaces, tabs, CR and LF; runs of these collapse, so no empty tokens appear.
        /// For example, "  05/01  3.2\r" gives "05/01" and "3.2".
        /// </summary>
        private string[] splitLine(string line)
        {
            List<string> resultList = new List<string>(10);
            StringBuilder sb = new StringBuilder(20);
            for (int i = 0; i < line.Length; i++)
            {
                if (line[i] == ' ' || line[i] == '\t' || line[i] == '\r' || line[i] == '\n')
                {
                    if (sb.Length > 0)
                    {
                        resultList.Add(sb.ToString());
                        sb = new StringBuilder(20);
                    }

                    continue;
                }

                sb.Append(line[i]);
            }

            if (sb.Length > 0)
            {
                resultList.Add(sb.ToString());
            }

            return resultList.ToArray();
        }
        #region IDriverActions Members

        /// <summary>
        /// A count of zero or less becomes 1. The start date matters only for the range check,
        /// because SampleActual always fetches the seven days before today. There is no await, so
        /// the download completes before the returned task is handed back.
        /// </summary>
        public async Task<List<WSDataRecord>> Sample(IDriverData driverData, int numberOfDaysToSample)
        {
            if (numberOfDaysToSample <= 0)
            {
                numberOfDaysToSample = 1;
            }

            DateTime startSample = DateTime.Today.AddDays(numberOfDaysToSample * -1);

            return SampleActual(driverData, startSample, DateTime.Now);
        }

        /// <summary>
        /// Returns the XML text of the driver's current settings.
        /// </summary>
        public async Task<string> GetDriverParameters(IDriverData driverData)
        {
            Driver driver = driverData as Driver;
            return driver.DriverParametersText;
        }

        #endregion
    }
}
