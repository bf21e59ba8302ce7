/*
 * Driver keeps the NetSens station settings in a DriverParameters object and exchanges them with
 * the host as XML text through DriverParametersText. The parameterless constructor starts from
 * empty parameters, while the string constructor loads them through the same setter. The host
 * reads DriverInfo, which is built lazily, and DriverDetailsPreview as a one-line summary.
 */
using SYTAREX.External.WeatherStation;
using SYTAREX.Resources;
using System;

namespace SYTAREX.External.WS.NetSens
{
    public class Driver : IDriverData
    {
        /// <summary>
        /// Built on the first read of IDriverData.DriverInfo and reused afterwards.
        /// </summary>
        DriverInfo driverInfo;
        public Driver()
        {
            DriverPars = new DriverParameters();
        }

        public Driver(string parameters)
        {
            DriverParametersText = parameters;
        }

        /// <summary>
        /// The descriptive fields are set only once, but SamplesInterval is copied again on every
        /// read from the current DriverPars. For example, DelayBetweenSamples 15 gives 900.
        /// </summary>
        DriverInfo IDriverData.DriverInfo
        {
            get
            {
                if (driverInfo == null)
                {
                    driverInfo = new DriverInfo()
                    {
                        Guid = new Guid("{3D72B094-E168-434A-999C-0BD15065F68B}"),
                        Name = "NetSens",
                        Description = "NetSens Weather Station",
                        MajorVersion = 1,
                        MinorVersion = 0
                    };
                }
                if (DriverPars != null)
                {
                    driverInfo.SamplesInterval = DriverPars.DelayBetweenSamples * 60;
                }
                return driverInfo;
            }
        }

        public String DriverDetailsPreview
        {
            get
            {
                // DriverPars can be null because the property has a public setter.
                if (DriverPars == null)
                    return string.Empty;
                return string.Format("{0} {1}, {2} {3}"
                    , SytarexDictionary.DriverDef_Gateway
                    , DriverPars.Gateway
                    , SytarexDictionary.DriverDef_UnitId
                    , DriverPars.UnitId);
            }
        }


        public string DriverParametersText
        {
            get
            {
                try
                {
                    // Serialization errors reach the caller unchanged.
                    return SYTAREX.Common.XmlHelper.SerializeToXML(DriverPars);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            set
            {
                // If deserialization throws, the error is only logged and DriverPars keeps its
                // previous value. If the result is null, the default parameters below replace it,
                // so DriverPars is never null after this setter runs.
                try
                {
                    DriverPars = SYTAREX.Common.XmlHelper.DeserializeFromXML<DriverParameters>(value);
                }
                catch (Exception ex)
                {
                    SYTAREX.Application.Helper.SytarexLogging.MainLogDebugMessage(ex.ToString());
                }
                if (DriverPars == null)
                {
                    DriverPars = new DriverParameters();
                }
            }
        }

        public DriverParameters DriverPars { get; set; }
    }
}
