/*
 * Keeps a station's settings in a DriverParameters object and converts them to and from XML text,
 * the form in which the settings are stored and passed around. The same object also gives the
 * driver's fixed identity, with a sampling interval taken from the parameters, and a one-line
 * preview.
 */
using SYTAREX.Application.Helper;
using SYTAREX.Common;
using SYTAREX.External.WeatherStation;
using SYTAREX.Resources;
using System;

namespace SYTAREX.External.WS.Pridara
{
    /// <summary>
    /// Pridara weather stations, read through the vendor's REST API with an API key and secret.
    /// </summary>
    public class Driver : IDriverData
    {
        private DriverInfo driverInfo;

        public Driver()
        {
            // Starts from default parameters, so DriverPars is not null after either constructor.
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
                // Built once and cached, so every later read returns the same DriverInfo object.
                if (driverInfo == null)
                {
                    driverInfo = new DriverInfo
                    {
                        Guid = new Guid("{6C1B4E2A-8F3D-4B7A-9E51-2D0C7A93F4B8}"),
                        Name = "Pridara",
                        Description = "Pridara Weather Station",
                        MajorVersion = 1,
                        MinorVersion = 0
                    };
                }

                // DelayBetweenSamples is in minutes, SamplesInterval in seconds.
                if (DriverPars != null)
                {
                    // Recomputed on every read so it follows later edits: 15 minutes gives 900
                    // seconds.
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

                // Uses the localized station label followed by the station name; an empty name
                // leaves just the label and a space.
                return string.Format("{0} {1}", SytarexDictionary.DriverDef_StationId, DriverPars.StationName);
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
                    // If deserialization throws, the exception is only logged at debug level and
                    // DriverPars keeps what it held before. When called from the constructor that
                    // is null, so the check below supplies defaults.
                    DriverPars = XmlHelper.DeserializeFromXML<DriverParameters>(value);
                }
                catch (Exception ex)
                {
                    SytarexLogging.MainLogDebugMessage(ex.ToString());
                }

                // Covers both a null result and a failed first load.
                if (DriverPars == null)
                {
                    DriverPars = new DriverParameters();
                }
            }
        }

        public DriverParameters DriverPars { get; set; }
    }
}
