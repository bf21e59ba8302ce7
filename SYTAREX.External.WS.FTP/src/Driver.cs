/*
 * Describes an FTP weather-station driver to the host through IDriverData and keeps its settings
 * in a DriverParameters object. The settings round-trip as XML text through XmlHelper. The
 * driver's descriptor is built once and cached, but its sample interval is recomputed from the
 * current parameters on every read. ExtraData carries two lookup lists alongside.
 */
using System;
using System.Collections.Generic;
using SYTAREX.Application.Helper;
using SYTAREX.Common;
using SYTAREX.External.WeatherStation;

namespace SYTAREX.External.WS.FTP
{
    public class Driver : IDriverData
    {
        public Driver()
        {
            DriverPars = new DriverParameters();
        }

        /// <summary>
        /// The setter below runs here, so DriverPars is non-null after either constructor.
        /// </summary>
        public Driver(string parameters)
        {
            DriverParametersText = parameters;
        }

        private DriverInfo driverInfo;
        DriverInfo IDriverData.DriverInfo
        {
            get
            {
                if (driverInfo == null)
                {
                    driverInfo = new DriverInfo()
                    {
                        Guid = new Guid("{190FFD98-8858-44FE-8E2D-54332326F874}"),
                        Name = "FTP",
                        Description = "FTP Weather Station",
                        MajorVersion = 1,
                        MinorVersion = 0,
                    };
                }

                // Runs on every read, so a later change to DriverPars shows up in the cached
                // descriptor; e.g. a DelayBetweenSamples of 5 gives 300.
                if (DriverPars != null)
                {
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
                {
                    return string.Empty;
                }
                // The three values are joined by single spaces.
                return $"{DriverPars.ServerAddress} {DriverPars.Folder} {DriverPars.FileName}";
            }
        }


        public string DriverParametersText
        {
            get
            {
                try
                {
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
                    DriverPars = XmlHelper.DeserializeFromXML<DriverParameters>(value);
                }
                catch (Exception ex)
                {
                    SytarexLogging.MainLogDebugMessage(ex.ToString());
                }
                // Covers both a thrown exception and a null result, falling back to default
                // parameters.
                if (DriverPars == null)
                {
                    DriverPars = new DriverParameters();
                }
            }
        }

        public DriverParameters DriverPars { get; set; }
    }
    public class ExtraData
    {
        public List<SYTAREX.Application.LookupData> FUsList { get; set; }
        public List<SYTAREX.Service.Interfaces.DataEntities.SensorLookupData> AIsList { get; set; }
    }
}
