/*
 * Holds the settings for one NetSens connection: server address, gateway, unit id, credentials and
 * a preview string, plus integer values in pairs named AI_CHn and CHn for channels 1 to 9, a Rain
 * pair and ET. Every property just reads or writes its backing field, with no validation or range
 * check, so any value, including negative numbers and null strings, is kept as given. The public
 * parameterless constructor and read/write properties let XmlSerializer create and fill an
 * instance. TextParameters is the only derived member.
 */
using System.Xml.Serialization;

namespace SYTAREX.External.WS.NetSens
{
    public class DriverParameters
    {
        public string TextParameters
        {
            get
            {
                // Built from the backing fields on every read, so it always shows current values:
                // Gateway 3 and UnitId 7 give "GW:3 U:7", and the defaults give "GW:0 U:0".
                return string.Format("GW:{0} U:{1}", gateway, unitId);
            }
        }
        /// <summary>
        /// Default endpoint kept until ServerAddress is assigned; the setter does not check the
        /// format.
        /// </summary>
        string serverAddress = "https://live.netsens.it/export/xml_export_1A.php";

        public string ServerAddress
        {
            get { return serverAddress; }
            set { serverAddress = value; }
        }
        /// <summary>
        /// Gateway and unitId start at 0, which shows in TextParameters until they are set.
        /// </summary>
        int gateway = 0;
 
        public int Gateway
        {
            get { return gateway; }
            set { gateway = value; }
        }
        int unitId = 0;
  
        public int UnitId
        {
            get { return unitId; }
            set { unitId = value; }
        }
        /// <summary>
        /// Preview and the credentials start as empty strings rather than null, but their setters
        /// accept null.
        /// </summary>
        string preview = string.Empty;
      
        public string Preview
        {
            get { return preview; }
            set { preview = value; }
        }
        string userName = string.Empty;
   
        public string UserName
        {
            get { return userName; }
            set { userName = value; }
        }
        string password = string.Empty;
  
        public string Password
        {
            get { return password; }
            set { password = value; }
        }
        /// <summary>
        /// Left uninitialized, so it is 0 until set; the code gives no unit.
        /// </summary>
        int delayBetweenSamples;
        public int DelayBetweenSamples
        {
            get { return delayBetweenSamples; }
            set { delayBetweenSamples = value; }
        }
        /// <summary>
        /// All channel fields from here to et default to 0, as int fields do.
        /// </summary>
        int aiCh1;
        public int AI_CH1
        {
            get { return aiCh1; }
            set { aiCh1 = value; }
        }
        int ch1;
        public int CH1
        {
            get { return ch1; }
            set { ch1 = value; }
        }
        int aiCh2;
        public int AI_CH2
        {
            get { return aiCh2; }
            set { aiCh2 = value; }
        }
        int ch2;
        public int CH2
        {
            get { return ch2; }
            set { ch2 = value; }
        }
        int aiCh3;
        public int AI_CH3
        {
            get { return aiCh3; }
            set { aiCh3 = value; }
        }
        int ch3;
        public int CH3
        {
            get { return ch3; }
            set { ch3 = value; }
        }
        int aiCh4;
        public int AI_CH4
        {
            get { return aiCh4; }
            set { aiCh4 = value; }
        }
        int ch4;
        public int CH4
        {
            get { return ch4; }
            set { ch4 = value; }
        }
        int aiCh5;
        public int AI_CH5
        {
            get { return aiCh5; }
            set { aiCh5 = value; }
        }
        int ch5;
        public int CH5
        {
            get { return ch5; }
            set { ch5 = value; }
        }
        int aiCh6;
        public int AI_CH6
        {
            get { return aiCh6; }
            set { aiCh6 = value; }
        }
        int ch6;
        public int CH6
        {
            get { return ch6; }
            set { ch6 = value; }
        }
        int aiCh7;
        public int AI_CH7
        {
            get { return aiCh7; }
            set { aiCh7 = value; }
        }
        int ch7;
        public int CH7
        {
            get { return ch7; }
            set { ch7 = value; }
        }
        int aiCh8;
        public int AI_CH8
        {
            get { return aiCh8; }
            set { aiCh8 = value; }
        }
        int ch8;
        public int CH8
        {
            get { return ch8; }
            set { ch8 = value; }
        }
        int aiCh9;
        public int AI_CH9
        {
            get { return aiCh9; }
            set { aiCh9 = value; }
        }
        int ch9;
        public int CH9
        {
            get { return ch9; }
            set { ch9 = value; }
        }
        /// <summary>
        /// The Rain pair follows the same AI_ and plain layout as the channels.
        /// </summary>
        int aiRain;
        public int AI_Rain
        {
            get { return aiRain; }
            set { aiRain = value; }
        }
        int rain;
        public int Rain
        {
            get { return rain; }
            set { rain = value; }
        }
        /// <summary>
        /// ET has no AI_ counterpart.
        /// </summary>
        int et;
        public int ET
        {
            get { return et; }
            set { et = value; }
        }
        /// <summary>
        /// Kept public and parameterless because XmlSerializer requires it; it only runs the field
        /// initializers.
        /// </summary>
        public DriverParameters()
        {
        }
    }
}
