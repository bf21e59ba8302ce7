/*
 * Holds the settings one AGRIMET driver needs: a station identifier, the base address of the daily
 * data service, and a preview string. Each starts non-null, and Driver serializes this type to and
 * from XML. TextParameters exposes the station id as text. ExtraData pairs two lookup lists.
 */
namespace SYTAREX.External.WS.AGRIMET
{
    using SYTAREX.Service.Interfaces.DataEntities;
    using System.Collections.Generic;

    public class DriverParameters
    {
        public string TextParameters
        {
            get
            {
                // Yields just the station id, for example "abc".
                return string.Format("{0}", StationID.ToString());
            }
        }

        private string stationID = string.Empty;
        public string StationID
        {
            get
            {
                return stationID;
            }
            set
            {
                stationID = value;
            }
        }

        /// <summary>
        /// The vendor's daily data page; the query follows the '?'.
        /// </summary>
        private string serverAddress = "https://www.usbr.gov/pn-bin/daily.pl?";
        /// <summary>
        /// SampleActual appends its query directly to this value, so a replacement address must end
        /// with the '?' the query relies on.
        /// </summary>
        public string ServerAddress
        {
            get
            {
                return serverAddress;
            }
            set
            {
                serverAddress = value;
            }
        }

        private string preview = string.Empty;
        public string Preview
        {
            get
            {
                return preview;
            }
            set
            {
                preview = value;
            }
        }


    }

    public class ExtraData
    {
        public List<Application.LookupData> FUsList { get; set; }
        public List<SensorLookupData> AIsList { get; set; }
    }
}
