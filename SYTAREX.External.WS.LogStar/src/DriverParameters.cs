/*
 * Holds the settings for one station as plain read-write properties with no checks, so any value,
 * including negative numbers or null strings, is stored as given. The settings view keeps an
 * instance of it on its driver and writes each edit straight into it. The view also reads the
 * serialised form of these settings back when it is closed.
 */
namespace SYTAREX.External.WS.LogStar
{
    /// <summary>
    /// Settings of one LogStar station: the API address, key and station name, and which channel
    /// slot (CH1..CH9, Rain, ET: 1..99, 0 for none) goes to which analog input (AI_...: its id, 0 for
    /// none).
    /// </summary>
    public class DriverParameters
    {
        /// <summary>
        /// Default used until something is assigned. The view starts from the same literal, so
        /// loading a stored address equal to it skips the view's fetch restart and OK-button update
        /// for that value.
        /// </summary>
        string serverAddress = "https://logstar-online.de/api/";
        public string ServerAddress
        {
            get { return serverAddress; }
            set { serverAddress = value; }
        }

        /// <summary>
        /// Starts as an empty string, not null. The view treats an empty key as missing, both for
        /// enabling OK and for fetching channels.
        /// </summary>
        string apiKey = string.Empty;
        public string ApiKey
        {
            get { return apiKey; }
            set { apiKey = value; }
        }

        /// <summary>
        /// Also starts empty. The view rejects a station name that is empty or only whitespace
        /// before fetching channels.
        /// </summary>
        string stationName = string.Empty;
        public string StationName
        {
            get { return stationName; }
            set { stationName = value; }
        }

        string preview = string.Empty;
        public string Preview
        {
            get { return preview; }
            set { preview = value; }
        }

        /// <summary>
        /// Zero until set. The view edits it through SamplesInterval and labels it in minutes.
        /// </summary>
        int delayBetweenSamples;
        public int DelayBetweenSamples
        {
            get { return delayBetweenSamples; }
            set { delayBetweenSamples = value; }
        }

        /// <summary>
        /// Zero is the "none" value here and in every other slot field. The view's clear commands
        /// reset a slot to zero and offer clearing only while it is non-zero.
        /// </summary>
        int ch1;
        public int CH1
        {
            get { return ch1; }
            set { ch1 = value; }
        }

        /// <summary>
        /// Pairs with ch1. Clearing one leaves the other unchanged.
        /// </summary>
        int aich1;
        public int AI_CH1
        {
            get { return aich1; }
            set { aich1 = value; }
        }

        int ch2;
        public int CH2
        {
            get { return ch2; }
            set { ch2 = value; }
        }

        int aich2;
        public int AI_CH2
        {
            get { return aich2; }
            set { aich2 = value; }
        }

        int ch3;
        public int CH3
        {
            get { return ch3; }
            set { ch3 = value; }
        }

        int aich3;
        public int AI_CH3
        {
            get { return aich3; }
            set { aich3 = value; }
        }

        int ch4;
        public int CH4
        {
            get { return ch4; }
            set { ch4 = value; }
        }

        int aich4;
        public int AI_CH4
        {
            get { return aich4; }
            set { aich4 = value; }
        }

        int ch5;
        public int CH5
        {
            get { return ch5; }
            set { ch5 = value; }
        }

        int aich5;
        public int AI_CH5
        {
            get { return aich5; }
            set { aich5 = value; }
        }

        int ch6;
        public int CH6
        {
            get { return ch6; }
            set { ch6 = value; }
        }

        int aich6;
        public int AI_CH6
        {
            get { return aich6; }
            set { aich6 = value; }
        }

        int ch7;
        public int CH7
        {
            get { return ch7; }
            set { ch7 = value; }
        }

        int aich7;
        public int AI_CH7
        {
            get { return aich7; }
            set { aich7 = value; }
        }

        int ch8;
        public int CH8
        {
            get { return ch8; }
            set { ch8 = value; }
        }

        int aich8;
        public int AI_CH8
        {
            get { return aich8; }
            set { aich8 = value; }
        }

        int ch9;
        public int CH9
        {
            get { return ch9; }
            set { ch9 = value; }
        }

        int aich9;
        public int AI_CH9
        {
            get { return aich9; }
            set { aich9 = value; }
        }

        int rain;
        public int Rain
        {
            get { return rain; }
            set { rain = value; }
        }

        int airain;
        public int AI_Rain
        {
            get { return airain; }
            set { airain = value; }
        }

        /// <summary>
        /// The view writes this through two separate properties, ET and Et, so either one can
        /// change it.
        /// </summary>
        int et;
        public int ET
        {
            get { return et; }
            set { et = value; }
        }

        int aiet;
        public int AI_ET
        {
            get { return aiet; }
            set { aiet = value; }
        }
    }
}
