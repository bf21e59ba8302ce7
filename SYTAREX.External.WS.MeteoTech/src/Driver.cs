/*
 * Holds a weather-station driver's fixed identity and its editable settings. The settings live in
 * a DriverParameters object that round-trips through XML text via DriverParametersText. The string
 * constructor loads settings from that text, and the parameterless one starts from the defaults.
 * The identity record is built on first read and cached.
 */
namespace SYTAREX.External.WS.MeteoTech
{
    using System;
    
    using SYTAREX.External.WeatherStation;
    using SYTAREX.Common;
    using SYTAREX.Application;
    using SYTAREX.Application.Helper;
    

    public class Driver : IDriverData
    {
        #region IDriverData Members

        public Driver()
        {
            DriverPars = new DriverParameters();
        }

        public Driver(string parameters)
        {
            DriverParametersText = parameters;
        }

        private DriverInfo driverInfo;
        /// <summary>
        /// This is an explicit interface implementation, so it can be reached only through an
        /// IDriverData reference. The record is created on the first read and the same instance is
        /// returned afterwards.
        /// </summary>
        DriverInfo IDriverData.DriverInfo
        {
            get
            {
                if (driverInfo == null)
                {
                    driverInfo = new DriverInfo()
                    {
                        Guid = new System.Guid("{3BC1FDE8-728A-4136-9503-33BBE06D0B05}"),
                        Name = "MeteoTech",
                        Description = "The Pacific Northwest Cooperative Agricultural Weather Network",
                        MajorVersion = 1,
                        MinorVersion = 0,
                    };
                }

                return driverInfo;
            }
        }

        /// <summary>
        /// Returns three label and value pairs: station id, ET column index and rain column index.
        /// The labels come from the shared resource dictionary. It returns an empty string when no
        /// settings object is set.
        /// </summary>
        public string DriverDetailsPreview
        {
            get
            {
                if (DriverPars == null)
                {
                    return string.Empty;
                }

                return string.Format("{0} {1}, {2} {3}, {4} {5}",
                    SYTAREX.Resources.SytarexDictionary.DriverDef_StationId, DriverPars.StationID, 
                    SYTAREX.Resources.SytarexDictionary.ETField, DriverPars.ETField,
                    SYTAREX.Resources.SytarexDictionary.RainField, DriverPars.RainField);
            }
        }

        public string DriverParametersText
        {
            get
            {
                try
                {
                    // Serializes whatever DriverPars holds at call time, so later changes to the
                    // settings show up in the next read.
                    return XmlHelper.SerializeToXML(DriverPars);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            set
            {
                try
                {
                    // If deserialization throws, the assignment never happens and DriverPars keeps
                    // its previous value. In the string constructor that previous value is null,
                    // so the check below replaces it with defaults.
                    DriverPars = XmlHelper.DeserializeFromXML<DriverParameters>(value);
                }
                catch (Exception errorLoading)
                {
                    // Load errors are only logged at debug level and are not rethrown, so bad XML
                    // silently yields default settings.
                    SytarexLogging.MainLogDebugMessage(errorLoading.ToString());
                }

                // This also covers deserialization returning null. After this setter runs,
                // DriverPars is not null.
                if (DriverPars == null)
                {
                    DriverPars = new DriverParameters();
                }
            }
        }

        /// <summary>
        /// DriverActions reads StationID, ETField, RainField and ServerAddress from this object.
        /// </summary>
        public DriverParameters DriverPars { get; set; }

        #endregion
    }
}
