/*
 * Connects a weather service reached over HTTP to the weather station framework. Driver holds the
 * station's parameters, which round-trip as XML text, together with a fixed identity.
 * DriverActions turns a date range into one GET request whose reply holds semicolon-separated
 * daily rows of date, rain and ET. Each row becomes a WSDataRecord. When the Rain or ET parameters
 * name analog inputs, the same values are also scaled through AnalogInputBL, written as history
 * late in the evening, and stored as the inputs' latest samples. Sample checks the stored license
 * code before it delegates to SampleActual.
 */
namespace SYTAREX.External.WS.AgrarMeteorologie
{
  using System;
  using System.Collections.Generic;
  using System.Globalization;
  using System.Linq;
  using System.Runtime.InteropServices;
  using System.Text;
  using System.Threading.Tasks;
  using SYTAREX.Application;
  using SYTAREX.Application.Helper;
  using SYTAREX.Common;
  using SYTAREX.Domain;
  using SYTAREX.External.WeatherStation;
  using SYTAREX.Service.Interfaces;
  using SYTAREX.Service.Interfaces.DataEntities;
  using System.Net;
  using TrackableEntities.Client;
  using System.Security.Cryptography;
  
  public class Driver : IDriverData
  {
    #region constructor
    /// <summary>
    /// Starts from default parameters, so DriverPars is not null after this constructor.
    /// </summary>
    public Driver()
    {
      this.DriverPars = new DriverParameters();
    }
    
    /// <summary>
    /// Routes the text through the DriverParametersText setter, which substitutes defaults when
    /// nothing usable comes out of the XML.
    /// </summary>
    public Driver(string parameters)
    {
      this.DriverParametersText = parameters;
    }
    #endregion constructor

    DriverInfo driverInfo;
    /// <summary>
    /// Created on the first read; every later read returns that same instance.
    /// </summary>
    DriverInfo IDriverData.DriverInfo
    {
      get
      {
          if (driverInfo == null)
          {
            driverInfo = new DriverInfo()
            {
              Guid = new Guid("{1882DDF0-0D4B-4DBB-84FB-EEABC3C0ECA5}"),
              Name = "AgrarMeteorologie",
              Description = "Agrar-Meteorologie Weather Station",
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
            // Drivers whose DriverPars was set to null show an empty preview rather than throwing.
            if (this.DriverPars == null)
        {
          return string.Empty;
        }
            return string.Format("{0} , {1}", this.DriverPars.Latitude, this.DriverPars.Longitude);
      }
    }

    public string DriverParametersText
    {
      get
      {
        try
        {
          // Serialization errors reach the caller unchanged.
          return XmlHelper.SerializeToXML(this.DriverPars);
        }
        catch (Exception err)
        {
          throw err;
        }
      }
      set
      {
        try
        {
          // If deserialization throws, the error is only logged at debug level and DriverPars
          // keeps whatever it held before. From the string constructor that is null, which the
          // check below turns into defaults.
          this.DriverPars = XmlHelper.DeserializeFromXML<DriverParameters>(value);
        }
        catch(Exception ex) {
          SytarexLogging.MainLogDebugMessage(ex.ToString());
        }
        // A null result, whether returned by the helper or left over from a failed parse, is
        // replaced by default parameters.
        if(DriverPars == null) {
          this.DriverPars = new DriverParameters();
        }
      }
    }

    public DriverParameters DriverPars { get; set; }
  }

  public class DriverActions : IDriverActions
  {
    /// <summary>
    /// Returns DateTime.MinValue whatever the arguments are.
    /// </summary>
    public DateTime GetNextSample(IDriverData driverData, bool recalculate = false)
    {
      return DateTime.MinValue;
    }

    /// <summary>
    /// Validates the driver, fetches the reply for the whole range in one request, and parses it
    /// row by row. It optionally writes ET and rain into the configured analog inputs and returns
    /// one record per parsed row.
    /// </summary>
    public async Task<List<WSDataRecord>> SampleActual(IDriverData driverData, DateTime startDate, DateTime endDate)
    {
      var driver = driverData as Driver;
      if (driver == null)
      {
        throw new ApplicationException("Not Configured");
      }
      // A blank server address stops the call before any request is built.
      if (string.IsNullOrWhiteSpace(driver.DriverPars.ServerAddress))
      {
        throw new ApplicationException("Not Configured - Weather Station AgrarMeteorologie server address");
      }
      if (startDate > endDate) {
        throw new ApplicationException("Please select valid date range");
      }
      
      Dictionary<int, int> mapChannelToAI = new Dictionary<int, int>();
      Dictionary<int, AI> ais = new Dictionary<int, AI>();
      
      // Rain and ET act as analog input ids here. Each positive id gets a slot in ais that holds
      // null until the inputs are loaded.
      int rainChannel = -1;
      if (driver.DriverPars.Rain > 0 && !mapChannelToAI.ContainsKey(driver.DriverPars.Rain)) {
        mapChannelToAI.Add(driver.DriverPars.Rain, driver.DriverPars.Rain);
        rainChannel = driver.DriverPars.Rain;
        if (!ais.ContainsKey(driver.DriverPars.Rain)) {
          ais.Add(driver.DriverPars.Rain, null);
        }
      }
      if (driver.DriverPars.ET > 0) {

        if (!ais.ContainsKey(driver.DriverPars.ET)) {
          ais.Add(driver.DriverPars.ET, null);
        }
      }
      
      List<AI> aisList = new List<AI>();
      // Only the ids the service returns fill their slots. Ids it does not return keep null and
      // are skipped when rows are written.
      if (ais.Count > 0) {
        List<int> aisIds = ais.Keys.ToList();
        AnalogInputSAL aiSal = new AnalogInputSAL();
        aisList = await aiSal.Get(aisIds);
        foreach (var ai in aisList) {
          if (ais.ContainsKey(ai.Id)) {
            ais[ai.Id] = ai;
          }
        }
      }
      
      ChangeTrackingCollection<AI> tracker = new ChangeTrackingCollection<AI>(aisList, false);
      
      List<DataLoggerData> historyData = new List<DataLoggerData>();
      List<WSDataRecord> historyRecords = new List<WSDataRecord>();
      
      
      
        // An invariant culture with '.' as the decimal separator, so a value such as 3.25 parses
        // the same under any machine locale.
        CultureInfo provider = new CultureInfo(CultureInfo.InvariantCulture.LCID);
        provider.NumberFormat.NumberDecimalSeparator = ".";
        Dictionary<int, AnalogInputBL> mapAIBL = new Dictionary<int, AnalogInputBL>();
       
        
        // p1 to p4 carry user id, password, latitude and longitude; p5 and p6 carry the start and
        // end days as yyyy-MM-dd; p7 asks for csv.
        string queryStringTemplate = driver.DriverPars.ServerAddress + "?p1={0}&p2={1}&p3={2}&p4={3}&p5={4}&p6={5}&p7=csv";
        
        // the actual day end WeatherStation history date
        var queryString = string.Format(queryStringTemplate, driver.DriverPars.UserId, driver.DriverPars.Password, driver.DriverPars.Latitude, driver.DriverPars.Longitude, startDate.ToString("yyyy-MM-dd"), endDate.ToString("yyyy-MM-dd"));
        
        var data = String.Empty;
        try {
          // Download errors are logged with the coordinates and then rethrown to the caller.
          data = getData(queryString);
          
        } catch (Exception err) {
          SytarexLogging.MainLogErrorMessage("Sample failure for weather station for latitude: " + driver.DriverPars.Latitude.ToString() + ", Longitude " + driver.DriverPars.Longitude.ToString());
          SytarexLogging.MainLogErrorMessage(err.ToString());
          throw err;
        }

        try {
          // The first line is logged and the second is skipped, so data starts at the third line.
          // Lines without exactly three ';' parts are ignored, including the empty piece after a
          // final '\n'.
          var lines = data.Split('\n');
          SytarexLogging.MainLogErrorMessage(lines[0]);
          for(int i = 2; i < lines.Length;i++) {
          var line = lines[i];
          var parts = line.Split(';');
          if (parts.Length != 3) {
            continue;
          }
          // Columns are read in the order date, rain, ET, so "2;1.5;3.2" after a date gives rain
          // 1.5 and ET 3.2.
          var time = DateTime.ParseExact(parts[0], "yyyy-MM-dd",  provider);
          var et = double.Parse(parts[2], provider);
          var rain = double.Parse(parts[1], provider);
          historyRecords.Add(new WSDataRecord() {
            Date = time,
            ET = et,
            PP = rain
          });
          
          // The ET input is written only when an ET id is set and its entity was loaded.
          if (driver.DriverPars.ET != 0 && ais[driver.DriverPars.ET] != null) {
            DataLoggerData hd = new DataLoggerData();
            hd.Type = IccEntityType.AnalogInput;
            hd.Time = time.ToUniversalTime();
            hd.Data = et;
            var ai = ais[driver.DriverPars.ET];
            AnalogInputBL aiBL;
            // One AnalogInputBL per input is cached in mapAIBL and reused for every later row.
            if (!mapAIBL.ContainsKey(driver.DriverPars.ET)) {
              aiBL = new AnalogInputBL(ai);
              mapAIBL.Add(driver.DriverPars.ET, aiBL);
              
            } else {
              aiBL = mapAIBL[driver.DriverPars.ET];
            }
            // The history value becomes the scaled result of GetFieldValue, while
            // AnalogInputBL.Update below receives the raw value.
            hd.Data = (double)aiBL.GetFieldValue(Convert.ToSingle(hd.Data));

            hd.Id = driver.DriverPars.ET;
            // History rows are collected only while the local hour is above 21, that is from 22:00
            // on. Earlier runs still return records and move last samples, but they write no
            // history.
            if (DateTime.Now.Hour > 21) {
              historyData.Add(hd);
            }
            
            // The latest sample moves only when the row's UTC time is at or after the stored one.
            // An equal time is therefore written again.
            if ((ai.LastSample ?? DateTime.MinValue) <= Utilities.GetUTC(time)) {
              ai.LastSample = Utilities.GetUTC(time);
              AnalogInputBL.Update(ai, et);
            }
          }
            
          // Same handling as for ET, using the rain value and the Rain input id.
          if (driver.DriverPars.Rain != 0 && ais[driver.DriverPars.Rain] != null) {
            DataLoggerData hd = new DataLoggerData();
            hd.Type = IccEntityType.AnalogInput;
            hd.Time = time.ToUniversalTime();
            hd.Data = rain;
            var ai = ais[driver.DriverPars.Rain];
            AnalogInputBL aiBL;
            if (!mapAIBL.ContainsKey(driver.DriverPars.Rain)) {
              aiBL = new AnalogInputBL(ai);
              mapAIBL.Add(driver.DriverPars.Rain, aiBL);
              
            } else {
              aiBL = mapAIBL[driver.DriverPars.Rain];
            }
            hd.Data = (double)aiBL.GetFieldValue(Convert.ToSingle(hd.Data));

            
            hd.Id = driver.DriverPars.Rain;
            if (DateTime.Now.Hour > 21) {
              historyData.Add(hd);
            }
            
            if ((ai.LastSample ?? DateTime.MinValue) <= Utilities.GetUTC(time)) {
              ai.LastSample = Utilities.GetUTC(time);
              AnalogInputBL.Update(ai, rain);
            }
          }
        }
      
      // All collected history rows are sent in one call after every row has been parsed.
      if (historyData.Count > 0) {
          DataLogger_SAL dataLoggerSal = new DataLogger_SAL();
          await dataLoggerSal.UpdateReportMeterRecords(historyData);
          
        }
        AnalogInputSAL aiSal = new AnalogInputSAL();
        List<AI> tmpAIs = new List<AI>();
        // Every loaded input is saved, whether or not any row changed it.
        foreach(var tmpAI in ais.Values) {
          if (tmpAI != null) {
            tmpAIs.Add(tmpAI);
          }
        }
        await aiSal.SaveFromField(tmpAIs);
      } catch (Exception err) {
        SytarexLogging.MainLogErrorMessage("Update history failure for weather station " + driver.DriverPars.Latitude.ToString() + ", Longitude " + driver.DriverPars.Longitude.ToString());
        SytarexLogging.MainLogErrorMessage(err.ToString());
        throw err;
      }
      
      // Holds one record per row that had three parts, whether or not any input was configured.
      return historyRecords;
    }
    
    /// <summary>
    /// Fetches the reply body for a complete query URL and treats an empty reply as a failure.
    /// </summary>
    private string getData(string queryString) {
      try {
        var url = queryString;
        // Sets the allowed TLS versions on the process-wide ServicePointManager, which affects
        // every later request in the process.
        ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
        // Only the part before '?' is logged, so the user id and password carried in the query are
        // not written to the log.
        SytarexLogging.MainLogDebugMessage("Sample weather station: " + url.Split('?')[0]);
      
        using (var client = new WebClient())
        {
          var result = client.DownloadString(url);
          if (string.IsNullOrWhiteSpace(result)) {
            throw new ApplicationException("Error getting data");
          }
          return result;
        }
      } catch (Exception err) {
        throw err;
      }
    }
    
    // this is the live sample
    public async Task<List<WSDataRecord>> Sample(IDriverData driverData, int numberOfDaysToSample)
    {
      #region check license
      // A missing or mismatching license code stops sampling before any request is made.
      if (!await CheckLicense())
      {
        throw new ApplicationException("No License");
      }
      #endregion check license
      
      // Zero or negative counts become one day. With 3, for example, the range runs from midnight
      // three days ago until now.
      if (numberOfDaysToSample <= 0)
      {
        numberOfDaysToSample = 1;
      }

      // get the start date
      DateTime startSample = DateTime.Today.AddDays(-1 * numberOfDaysToSample);
      
      return await SampleActual(driverData, startSample, DateTime.Now);
      
    }

    public async Task<string> GetDriverParameters(IDriverData driverData)
    {
      Driver driver = driverData as Driver;
      
      // Expects a Driver. Any other IDriverData gives null here, and reading the text then throws.
      return driver.DriverParametersText;
    }

    #region license

    /// <summary>
    /// Reads the code stored under "WS_NetSens" and checks it against the value derived from this
    /// project.
    /// </summary>
    internal static async Task<bool> CheckLicense()
    {
      var license = await GetLicenseCode();
      return await CheckLicense(license);
    }

    internal static async Task<bool> CheckLicense(string license)
    {
      if (string.IsNullOrEmpty(license))
      {
        return false;
      }

      // Dashes are removed before trimming and uppercasing, so a code entered with or without
      // separators compares the same.
      license = license.Replace("-", string.Empty);
      license = license.Trim().ToUpper();

      var pSal = new ProjectSAL();
      var p = await pSal.Get();
      int guid = pSal.SystemId;
      
      // A project without a SystemId fails the check before any hash is computed.
      if (guid == 0) return false;
      // The expected code is the first eight characters of Utilities.CreateMD5 over a fixed
      // prefix, the SystemId and a fixed suffix, uppercased.
      var tmp = Utilities.CreateMD5("LICENSE_SALT_PREFIX" + guid.ToString() + "LICENSE_SALT_SUFFIX");
      string expectedLicense = tmp.Substring(0, 8).ToUpper();
      
      if (expectedLicense == license)
      {
        return true;
      }

      return false;
    }

    internal static async Task<bool> SetLicense(string licenseCode)
    {
      // Stores the code trimmed and uppercased but keeps its dashes. CheckLicense removes them
      // when it reads the code.
      licenseCode = licenseCode.Trim().ToUpper();

      var pSal = new ProjectSAL();
      var result = await pSal.SetLicenseCode("WS_NetSens", licenseCode);
      return result;
    }

    internal static async Task<string> GetLicenseCode()
    {
      var pSal = new ProjectSAL();
      var license = await pSal.GetLicense("WS_NetSens");
      return license;
    }
    #endregion license
    
  /// <summary>
  /// Computes HMAC-SHA256 over the UTF-8 bytes of data, keyed with the UTF-8 bytes of key.
  /// BitConverter gives uppercase hex pairs joined by '-', and removing the dashes leaves 64 hex
  /// characters.
  /// </summary>
  public static string GenerateHmacSHA256Signature(string data, string key)
    {
      try
      {
        // Create a keyed hash algorithm with the secret key
        var keyBytes = System.Text.Encoding.UTF8.GetBytes(key);
        using (var hmac = new System.Security.Cryptography.HMACSHA256(keyBytes))
        {
          // Convert the data into a byte array
          var dataBytes = System.Text.Encoding.UTF8.GetBytes(data);

          // Calculate the hash
          var hashBytes = hmac.ComputeHash(dataBytes);

          // Convert the hash to a hexadecimal string for readability
          return BitConverter.ToString(hashBytes).Replace("-", string.Empty);
        }
      }
      catch (Exception err)
      {
        throw err;
      }
    }
  }
}
