namespace SYTAREX.External.WS.MeteoTech
{
    public class DriverParameters
    {
        private string stationID = string.Empty;
        /// <summary>
        /// Defaults point ET at column 1 and rain at column 2, counted after the date column at
        /// index 0.
        /// </summary>
        private int etField = 1;
        private int rainField = 2;
        private string preview = string.Empty;
        /// <summary>
        /// The vendor's folder that holds the weekly page and, below client/, the report files.
        /// </summary>
        private string serverAddress = "http://meteo-tech.co.il/negev/";

        /// <summary>
        /// Gets the text parameters.
        /// </summary>
        public string TextParameters
        {
            get
            {
                // "{0}" is a composite format item, so the station id is inserted into the
                // result.
                return string.Format("{0}", StationID.ToString());
            }
        }

        public string StationID
        {
            get { return stationID; }
            set { stationID = value; }
        }

        public int ETField
        {
            get { return etField; }
            set { etField = value; }
        }

        public int RainField
        {
            get { return rainField; }
            set { rainField = value; }
        }

        public string Preview
        {
            get { return preview; }
            set { preview = value; }
        }

        public string ServerAddress
        {
            get { return serverAddress; }
            set { serverAddress = value; }
        }
    }
}
