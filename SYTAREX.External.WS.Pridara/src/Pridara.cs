/*
 * Plain data classes with no behaviour beyond one formatted property, built as nested object
 * graphs. RootObject holds Datapoint items, each with a Data reading set and a Location.
 * PridaraRootObject holds Sensor items, each with a list of Datum records. StationsRootObject
 * holds Device items, which in turn hold Config (with Custom key/value pairs), Gateway entries and
 * a Location. DriverParameters keeps connection and channel settings with non-null defaults, and
 * ExtraData carries two lookup lists.
 */
using SYTAREX.Application;
using SYTAREX.Service.Interfaces.DataEntities;
using System.Collections.Generic;

namespace SYTAREX.External.WS.Pridara
{
    #region ExtraData
    /// <summary>
    /// Both lists start as null and stay null until assigned, so readers must check before
    /// enumerating.
    /// </summary>
    public class ExtraData
    {
        public List<LookupData> FUsList
        {
            get;
            set;
        }

        public List<SensorLookupData> AIsList
        {
            get;
            set;
        }
    }
    #endregion

    #region Data
    /// <summary>
    /// Every member is nullable, so a reading that is never set stays null instead of 0. Consumers
    /// can therefore tell a missing value from a real zero.
    /// </summary>
    public class Data
    {
        public int? battery { get; set; }
        public double? humidity { get; set; }
        public double? humidity_1 { get; set; }
        public double? illumination { get; set; }
        public double? pressure { get; set; }
        public double? rainfall { get; set; }
        public double? temperature { get; set; }
        public double? temperature_1 { get; set; }
        public int? wind_direction { get; set; }
        public double? wind_speed { get; set; }
    }
    #endregion

    #region Datapoint
    /// <summary>
    /// The data and location references are null until set, and created_at and type are nullable as
    /// well.
    /// </summary>
    public class Datapoint
    {
        public int? created_at { get; set; }
        public Data data { get; set; }
        public Location location { get; set; }
        public int? type { get; set; }
    }
    #endregion

    #region RootObject
    /// <summary>
    /// The datapoints list is null until assigned, so an unset root yields no list rather than an
    /// empty one.
    /// </summary>
    public class RootObject
    {
        public List<Datapoint> datapoints { get; set; }
    }
    #endregion

    /// <summary>
    /// ts is the only non-nullable member here, so it reads 0 when never set while every other
    /// member reads null.
    /// </summary>
    public class Datum
    {
        public double? wind_speed_avg { get; set; }
        public double? dew_point_last { get; set; }
        public double? wind_run { get; set; }
        public int? wind_dir_of_prevail { get; set; }
        public double? et { get; set; }
        public double? rainfall_in { get; set; }
        public double? rainfall_mm { get; set; }
        public double? temp_avg { get; set; }
        public double? hum_last { get; set; }
        public int? solar_rad_avg { get; set; }
        public int? rssi { get; set; }
        public double? solar_energy { get; set; }
        public int ts { get; set; }
        public int? battery_voltage { get; set; }
        public int? wifi_rssi { get; set; }
        public int? input_voltage { get; set; }

        // === Barometer fields ===
        public double? bar_absolute { get; set; }
        public int? bar_hi_at { get; set; }
        public double? bar_sea_level { get; set; }
        public double? temp_in_last { get; set; }
        public double? hum_in_last { get; set; }
        public double? dew_point_in { get; set; }
    }

    #region Sensor
    /// <summary>
    /// lsid, sensor_type and data_structure_type are non-nullable and read 0 when unset; the data
    /// list stays null until assigned.
    /// </summary>
    public class Sensor
    {
        public int lsid { get; set; }
        public List<Datum> data { get; set; }
        public int sensor_type { get; set; }
        public int data_structure_type { get; set; }
    }
    #endregion

    #region PridaraRootObject
    /// <summary>
    /// This is the top of the Sensor and Datum chain: sensors leads to Sensor.data, which leads to
    /// the Datum records.
    /// </summary>
    public class PridaraRootObject
    {
        public List<Sensor> sensors { get; set; }
        public int generated_at { get; set; }
        public int station_id { get; set; }
    }
    #endregion

    /// <summary>
    /// A single key/value string pair; Config.custom holds a list of these.
    /// </summary>
    public class Custom
    {
        public string key { get; set; }
        public string value { get; set; }
    }

    /// <summary>
    /// auto_upgrade and forward are non-nullable ints, so an unset value reads 0.
    /// </summary>
    public class Config
    {
        public int auto_upgrade { get; set; }
        public List<Custom> custom { get; set; }
        public int forward { get; set; }
    }

    /// <summary>
    /// The ints read 0 when unset, and the strings read null.
    /// </summary>
    public class Gateway
    {
        public int activity { get; set; }
        public string iccid { get; set; }
        public string id { get; set; }
        public string network { get; set; }
        public int rssi { get; set; }
        public string station { get; set; }
    }

    /// <summary>
    /// All members are non-nullable, so an unset Location reads altitude 0 and latitude/longitude
    /// 0.0. That cannot be told apart from a real position at those values.
    /// </summary>
    public class Location
    {
        public int altitude { get; set; }
        public double latitude { get; set; }
        public double longitude { get; set; }
        public int precision { get; set; }
    }

    #region Device
    /// <summary>
    /// Shares the Location type with Datapoint. Its nested config, gateways and location references
    /// are null until assigned.
    /// </summary>
    public class Device
    {
        public int activity { get; set; }
        public int battery { get; set; }
        public bool charging { get; set; }
        public Config config { get; set; }
        public List<Gateway> gateways { get; set; }
        public string id { get; set; }
        public Location location { get; set; }
        public int model { get; set; }
        public string model_name { get; set; }
        public string name { get; set; }
        public int positioning { get; set; }
        public int property_rules { get; set; }
        public int rssi { get; set; }
        public string sn { get; set; }
        public string software { get; set; }
        public int status { get; set; }
        public int type { get; set; }
        public string type_name { get; set; }
    }
    #endregion

    #region StationsRootObject
    /// <summary>
    /// devices is null until assigned; num, offset and total read 0 when unset.
    /// </summary>
    public class StationsRootObject
    {
        public List<Device> devices { get; set; }
        public int num { get; set; }
        public int offset { get; set; }
        public int total { get; set; }
    }
    #endregion

    #region DriverParameters
    /// <summary>
    /// Each property reads and writes its own private field. Reading before any assignment gives an
    /// empty string or 0 rather than null, except ServerAddress, which starts with a preset value,
    /// and Stations, which starts as an empty list.
    /// </summary>
    public class DriverParameters
    {
        /// <summary>
        /// Formats stationName alone, so the result equals the station name. For example,
        /// StationName "North" gives "North", and a null name is formatted as an empty string.
        /// </summary>
        public string TextParameters
        {
            get
            {
                return string.Format("{0}", stationName);
            }
        }

        /// <summary>
        /// The setter stores the reference it is given, null included, replacing the initial empty
        /// list.
        /// </summary>
        public List<Device> Stations
        {
            get { return stations; }
            set { stations = value; }
        }

        public string ServerAddress
        {
            get { return serverAddress; }
            set { serverAddress = value; }
        }

        public string StationSerialNum
        {
            get { return stationSerialNum; }
            set { stationSerialNum = value; }
        }

        public string StationName
        {
            get { return stationName; }
            set { stationName = value; }
        }

        public string Preview
        {
            get { return preview; }
            set { preview = value; }
        }

        public string ApiKey
        {
            get { return apiKey; }
            set { apiKey = value; }
        }

        public string ApiSecret
        {
            get { return apiSecret; }
            set { apiSecret = value; }
        }

        public string UserName
        {
            get { return userName; }
            set { userName = value; }
        }

        public string UserPassword
        {
            get { return userPassword; }
            set { userPassword = value; }
        }

        public int DelayBetweenSamples
        {
            get { return delayBetweenSamples; }
            set { delayBetweenSamples = value; }
        }

        /// <summary>
        /// AI_CH1 through AI_CH9, AI_Rain and AI_ET are plain ints that start at 0 until assigned.
        /// </summary>
        public int AI_CH1
        {
            get { return aiCh1; }
            set { aiCh1 = value; }
        }

        public int AI_CH2
        {
            get { return aiCh2; }
            set { aiCh2 = value; }
        }

        public int AI_CH3
        {
            get { return aiCh3; }
            set { aiCh3 = value; }
        }

        public int AI_CH4
        {
            get { return aiCh4; }
            set { aiCh4 = value; }
        }

        public int AI_CH5
        {
            get { return aiCh5; }
            set { aiCh5 = value; }
        }

        public int AI_CH6
        {
            get { return aiCh6; }
            set { aiCh6 = value; }
        }

        public int AI_CH7
        {
            get { return aiCh7; }
            set { aiCh7 = value; }
        }

        public int AI_CH8
        {
            get { return aiCh8; }
            set { aiCh8 = value; }
        }

        public int AI_CH9
        {
            get { return aiCh9; }
            set { aiCh9 = value; }
        }

        public int AI_Rain
        {
            get { return aiRain; }
            set { aiRain = value; }
        }

        public int AI_ET
        {
            get { return aiET; }
            set { aiET = value; }
        }

        /// <summary>
        /// Starting with an empty list lets callers enumerate Stations without a null check until a
        /// caller replaces it.
        /// </summary>
        private List<Device> stations = new List<Device>();
        /// <summary>
        /// This preset address is what ServerAddress returns until a caller assigns another value.
        /// </summary>
        private string serverAddress = "https://api.iot.xa.com/v5";
        /// <summary>
        /// The string fields start as string.Empty rather than null, so callers can read them
        /// before any value is set.
        /// </summary>
        private string stationSerialNum = string.Empty;
        private string stationName = string.Empty;
        private string preview = string.Empty;
        private string apiKey = string.Empty;
        private string apiSecret = string.Empty;
        private string userName = string.Empty;
        private string userPassword = string.Empty;

        /// <summary>
        /// The numeric settings all start at 0.
        /// </summary>
        private int delayBetweenSamples = 0;
        private int aiCh1 = 0;
        private int aiCh2 = 0;
        private int aiCh3 = 0;
        private int aiCh4 = 0;
        private int aiCh5 = 0;
        private int aiCh6 = 0;
        private int aiCh7 = 0;
        private int aiCh8 = 0;
        private int aiCh9 = 0;
        private int aiRain = 0;
        private int aiET = 0;
    }
    #endregion
}
