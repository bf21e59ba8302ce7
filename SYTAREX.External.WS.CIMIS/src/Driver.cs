/*
 * Describes one CIMIS station source for the weather station framework. It carries a fixed
 * identity, the parameters kept as XML text, and a one-line preview built from the station number.
 */
using SYTAREX.Application.Helper;
using SYTAREX.Common;
using SYTAREX.External.WeatherStation;
using SYTAREX.Resources;
using System;

namespace SYTAREX.External.WS.CIMIS
{
    /// <summary>
    /// California Irrigation Management Information System (CIMIS) stations.
    /// </summary>
    public class Driver : IDriverData
    {
        private DriverInfo driverInfo;

        public Driver()
        {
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

        /// <summary>
        /// Built once on the first read; later reads return that same object.
        /// </summary>
        DriverInfo IDriverData.DriverInfo
        {
            get
            {
                if (driverInfo == null)
                {
                    driverInfo = new DriverInfo
                    {
                        Guid = new Guid("{7F3E8A21-C6D4-4B19-8A5E-0B2F6C94D7E3}"),
                        Name = "CIMIS",
                        Description = "California Irrigation Management Information System",
                        MajorVersion = 1,
                        MinorVersion = 0
                    };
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

                // The preview is the localized "station id" label followed by the station number.
                return string.Format("{0} {1}", SytarexDictionary.DriverDef_StationId, DriverPars.StationID);
            }
        }

        public string DriverParametersText
        {
            get
            {
                // Serialization errors are not caught here and reach the caller.
                return XmlHelper.SerializeToXML(DriverPars);
            }

            set
            {
                try
                {
                    // A parse error is only logged at debug level and leaves DriverPars as it was
                    // before the assignment.
                    DriverPars = XmlHelper.DeserializeFromXML<DriverParameters>(value);
                }
                catch (Exception ex)
                {
                    SytarexLogging.MainLogDebugMessage(ex.ToString());
                }

                // Covers both a null result and a failed parse on a new driver, so DriverPars ends
                // up non-null.
                if (DriverPars == null)
                {
                    DriverPars = new DriverParameters();
                }
            }
        }

        public DriverParameters DriverPars { get; set; }
    }
}
