namespace SYTAREX.External.WS.CIMIS
{
    /// <summary>
    /// One CIMIS station by its number, and the address and application key of the CIMIS data
    /// service that answers for it.
    /// </summary>
    public class DriverParameters
    {
        int stationID;
        public int StationID
        {
            get { return stationID; }
            set { stationID = value; }
        }

        string preview = string.Empty;
        public string Preview
        {
            get { return preview; }
            set { preview = value; }
        }

        string serverAddress = "https://et.water.ca.gov/api/data";
        public string ServerAddress
        {
            get { return serverAddress; }
            set { serverAddress = value; }
        }

        string appKey = string.Empty;
        public string AppKey
        {
            get { return appKey; }
            set { appKey = value; }
        }
    }
}
