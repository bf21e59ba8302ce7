/*
 * Driver for METOS Pessl Instruments weather stations, built around one shared DriverParameters
 * object. That object is read and written as XML text, and it feeds both the cached DriverInfo and
 * the preview text. The string constructor goes through the XML setter, which falls back to
 * default parameters when reading fails.
 */
using SYTAREX.External.WeatherStation;
using System;

namespace SYTAREX.External.WS.Metos
{
    /// <summary>
    /// METOS Pessl Instruments
    /// </summary>
    public class Driver : IDriverData
    {
        #region Private members

        /// <summary>
        /// Cached on the first DriverInfo read, so the same instance is returned each time after
        /// that.
        /// </summary>
        private DriverInfo driverInfo;

        #endregion // Private members

        #region Public methods

        public Driver()
        {
            DriverPars = new DriverParameters();
        }

        /// <summary>
        /// Constructor to create Driver object
        /// </summary>
        /// <param name="parameters">driver parameters (XML format)</param>
        public Driver(string parameters)
        {
            // Goes through the setter, so bad XML is logged rather than thrown, and DriverPars
            // ends up non-null.
            DriverParametersText = parameters;
        }

        #endregion // Public methods

        #region IDriverData interface methods and properties

        /// <summary>
        /// Driver info (name, description, GUID, version)
        /// </summary>
        DriverInfo IDriverData.DriverInfo
        {
            get
            {
                if (driverInfo == null)
                {
                    driverInfo = new DriverInfo
                    {
                        Guid = new Guid("{48F5FE1F-82C5-4942-8E75-27EB084A111A}"),
                        Name = "Metos",
                        Description = "METOS Pessl Instruments",
                        MajorVersion = 1,
                        MinorVersion = 0
                    };
                }

                if (DriverPars != null)
                {
                    // Recomputed on every read, so later changes to DriverPars show up in the
                    // cached info; DelayBetweenSamples 5 gives 300.
                    driverInfo.SamplesInterval = DriverPars.DelayBetweenSamples * 60;
                }

                return driverInfo;
            }
        }

        /// <summary>
        /// Text to preview in driver in GUI
        /// </summary>
        public string DriverDetailsPreview
        {
            get
            {
                // Null only if the public DriverPars setter was given null after construction.
                if (DriverPars == null)
                    return string.Empty;

                return string.Format("{0} {1}",
                    Resources.SytarexDictionary.DriverDef_StationId,
                    DriverPars.StationID);
            }
        }

        public string DriverParametersText
        {
            get
            {
                try
                {
                    return Common.XmlHelper.SerializeToXML(DriverPars);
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
                    // If this throws, the assignment is skipped and DriverPars keeps its previous
                    // value, which in the string constructor is still null.
                    DriverPars = Common.XmlHelper.DeserializeFromXML<DriverParameters>(value);
                }
                catch (Exception ex)
                {
                    SYTAREX.Application.Helper.SytarexLogging.MainLogDebugMessage(ex.ToString());
                }

                // Covers both a failed read and a null result, replacing either with default
                // parameters.
                if (DriverPars == null)
                {
                    DriverPars = new DriverParameters();
                }
            }
        }

        /// <summary>
        /// Driver parameters
        /// </summary>
        public DriverParameters DriverPars { get; set; }

        #endregion // IDriverData interface methods and properties
    }
}
