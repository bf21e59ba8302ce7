/*
 * Keeps the ET source settings for this driver and turns them to and from XML text, so a saved
 * configuration string rebuilds the same settings. The parameterless constructor starts from
 * default parameters, while the string constructor relies on the setter's fallback, and DriverInfo
 * is built on first access and then reused.
 */
using SYTAREX.Application.Helper;
using SYTAREX.Common;
using SYTAREX.External.WeatherStation;
using System;

namespace SYTAREX.External.WS.AI
{
    /// <summary>
    /// ET taken from an internal source: an analog input or an analog calculated value.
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

        DriverInfo IDriverData.DriverInfo
        {
            get
            {
                if (driverInfo == null)
                {
                    // The Guid identifies this driver type, so it must stay fixed for saved
                    // configurations to match it.
                    driverInfo = new DriverInfo
                    {
                        Guid = new Guid("{E4A9C3F7-1B2D-4E85-A6C0-9D3B7F15E2A4}"),
                        Name = "AI",
                        Description = "Analog input or calculated value as ET source",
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

                // An empty FieldUnitName shows AIName alone; otherwise, for example, "North" and
                // "ET1" give "North ET1".
                return string.IsNullOrEmpty(DriverPars.FieldUnitName) ? DriverPars.AIName : string.Format("{0} {1}", DriverPars.FieldUnitName, DriverPars.AIName);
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
                    SytarexLogging.MainLogDebugMessage(ex.ToString());
                }

                // This runs whether deserialization threw or returned null, so DriverPars is never
                // null after the setter.
                if (DriverPars == null)
                {
                    DriverPars = new DriverParameters();
                }
            }
        }

        public DriverParameters DriverPars { get; set; }
    }
}
