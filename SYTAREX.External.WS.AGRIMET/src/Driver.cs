/*
 * Holds a weather-station driver's identity and its settings, and converts those settings to and
 * from XML text. The parameterless constructor starts from default settings, while the string
 * constructor rebuilds them from XML through the DriverParametersText setter. That one property
 * serves both directions: its getter serializes DriverPars to XML and its setter deserializes it.
 * When reading fails or yields nothing, the setter installs defaults, so DriverPars is not null
 * after a set. DriverInfo is built on first read and then cached in a field.
 */
namespace SYTAREX.External.WS.AGRIMET

{
    using SYTAREX.Common;
    using SYTAREX.Application.Helper;
    using SYTAREX.External.WeatherStation;
    using System;

    public class Driver : IDriverData
    {
        public Driver()
        {
            this.DriverPars = new DriverParameters();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Driver" /> class.
        /// Supplied constructor for deserialization
        /// </summary>
        public Driver(string parameters)
        {
            // Going through the setter means malformed or empty text still leaves DriverPars as a
            // usable default instance instead of null.
            this.DriverParametersText = parameters;
        }

        private DriverInfo driverInfo = null;
        /// <summary>
        /// Explicit interface implementation, so it is reachable only through an IDriverData
        /// reference; the instance is created on first read and the same object is returned
        /// afterwards.
        /// </summary>
        DriverInfo IDriverData.DriverInfo
        {
            get
            {
                if (this.driverInfo == null)
                {
                    this.driverInfo = new DriverInfo()
                    {
                        Guid = new Guid("{518268A3-E4FD-480B-95FD-503AAB0533E1}"),
                        Name = "AGRIMET",
                        Description = "The Pacific Northwest Cooperative Agricultural Weather Network",
                        MajorVersion = 1,
                        MinorVersion = 0,
                    };
                }

                return this.driverInfo;
            }
        }

        /// <summary>
        ///  Gets the driver configuration details for the Specified Driver.
        ///  This is used to display summary information in the Configuration
        ///  List box of driver configurations.
        /// </summary>
        public string DriverDetailsPreview
        {
            get
            {
                if (this.DriverPars == null) return string.Empty;

                // Produces the dictionary label, a space, then the station id, so StationID "abc"
                // shows as the label followed by " abc".
                return string.Format("{0} {1}", Resources.SytarexDictionary.DriverDef_StationId, DriverPars.StationID);
            }
        }

        public string DriverParametersText 
        {
            get
            {
                try
                {
                    return XmlHelper.SerializeToXML(this.DriverPars);
                }
                catch(Exception e)
                {
                    throw e;
                }
            }
            set
            {
                try
                {
                    // A parse failure is only logged at debug level and swallowed; DriverPars then
                    // keeps whatever it held before, which is null when called from the string
                    // constructor.
                    this.DriverPars = XmlHelper.DeserializeFromXML<DriverParameters>(value);
                }
                catch(Exception e)
                {
                    SytarexLogging.MainLogDebugMessage(e.ToString());
                }

                // Guarantees callers such as SampleActual can read DriverPars members without
                // their own null check.
                if (this.DriverPars == null)
                {
                    this.DriverPars = new DriverParameters();
                }
            }
        }

        public DriverParameters DriverPars { get; set; }
    }
}
