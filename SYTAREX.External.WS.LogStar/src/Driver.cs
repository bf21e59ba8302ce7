/*
 * Holds a LogStar weather station driver's settings and describes the driver to the host. The
 * parameters are stored as XML text through DriverParametersText, and unreadable text falls back
 * to defaults. The DriverInfo getter builds its descriptor once and then refreshes the sample
 * interval from the current parameters on every read. DriverDetailsPreview gives a short label
 * built from the station name.
 */
using SYTAREX.Application.Helper;
using SYTAREX.Common;
using SYTAREX.External.WeatherStation;
using SYTAREX.Resources;
using System;

namespace SYTAREX.External.WS.LogStar
{
    /// <summary>
    /// LogStar stations, read through the LogStar REST API with an API key and a station name.
    /// </summary>
    public class Driver : IDriverData
    {
        private DriverInfo driverInfo;

        public Driver()
        {
            // Starts with default parameters so the getters below have an object to read.
            DriverPars = new DriverParameters();
        }

        /// <summary>
        /// Goes through the DriverParametersText setter, so unreadable text still leaves default
        /// parameters.
        /// </summary>
        public Driver(string parameters)
        {
            DriverParametersText = parameters;
        }

        DriverInfo IDriverData.DriverInfo
        {
            get
            {
                if (driverInfo == null)
                {
                    // Built on the first read and cached, so every later read returns the same
                    // object.
                    driverInfo = new DriverInfo
                    {
                        Guid = new Guid("{B2E7D5C1-3A94-4F68-8C0E-5F17A2D94C36}"),
                        Name = "LogStar",
                        Description = "LogStar Weather Station",
                        MajorVersion = 1,
                        MinorVersion = 0
                    };
                }

                // DelayBetweenSamples is in minutes, SamplesInterval in seconds.
                if (DriverPars != null)
                {
                    // Recomputed on every read so a changed parameter is picked up; a delay of 15
                    // minutes gives 900 seconds.
                    driverInfo.SamplesInterval = DriverPars.DelayBetweenSamples * 60;
                }

                return driverInfo;
            }
        }

        public string DriverDetailsPreview
        {
            get
            {
                if (DriverPars == null)
                    return string.Empty;

                return string.Format("{0} {1}", SytarexDictionary.MainMenu_WeatherStation, DriverPars.StationName);
            }
        }

        public string DriverParametersText
        {
            get
            {
                return XmlHelper.SerializeToXML(DriverPars);
            }

            set
            {
                try
                {
                    DriverPars = XmlHelper.DeserializeFromXML<DriverParameters>(value);
                }
                catch (Exception ex)
                {
                    // On failure the assignment never happens, so an earlier DriverPars stays in
                    // place; from the string constructor there is none, and the check below
                    // supplies defaults.
                    SytarexLogging.MainLogDebugMessage(ex.ToString());
                }

                // This also covers a deserializer that returns null without throwing.
                if (DriverPars == null)
                {
                    DriverPars = new DriverParameters();
                }
            }
        }

        public DriverParameters DriverPars { get; set; }
    }
}
