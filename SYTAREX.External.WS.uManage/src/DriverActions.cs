/*
 * Runs one sampling pass for a station: it fetches one time series from the remote service for the
 * configured ET node and reduces it to one record per day, then gathers the configured flags and
 * sensors, loads their stored entities, collects readings from the helper plus the daily scheduled
 * and no-change override values, and saves them. Sample checks the licence, sets the start date
 * back by whole days and calls SampleActual, which also stores the next due time worked out from
 * the per-item schedules, the six daily sample times and the interval. A licence is valid when it
 * matches the first eight characters of an MD5 built from the project's system id.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.Text;
using System.Threading.Tasks;
using SYTAREX.Application;
using SYTAREX.Application.Helper;
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.External.WeatherStation;
using SYTAREX.External.WS.uManage.uManageService;
using SYTAREX.Service.Interfaces;

namespace SYTAREX.External.WS.uManage
{
  public class DriverActions : IDriverActions
  {
    /// <summary>
    /// Throws on a driver of another type or a reversed range. Only ET series data is returned;
    /// flag and sensor readings are saved as a side effect and are not part of the result.
    /// DriverPars.NextSample is updated before returning.
    /// </summary>
    public async Task<List<WSDataRecord>> SampleActual(IDriverData driverData, DateTime startDate, DateTime endDate)
    {
      Driver driver = driverData as Driver;

      // Lets the operating system pick the TLS version for the service call; this setting is
      // static and applies to the whole process.
      ServicePointManager.SecurityProtocol = SecurityProtocolType.SystemDefault;

      if (driver == null)
      {
        throw new ApplicationException("Not Configured");
      }

      if (startDate > endDate)
      {
        throw new ApplicationException("Please select valid date range");
      }
      uManageHelper helper = new uManageHelper();

      // The client from this call is used for the series request below.
      var wsClient = await helper.PrepareService(driver.DriverPars, driver.DriverPars.DriverId);

      List<DataLoggerData> historyData = new List<DataLoggerData>();
      List<WSDataRecord> historyRecords = new List<WSDataRecord>();


      // With an empty node id the ET request is skipped, so flags and sensors are still processed
      // and an empty list is returned.
      string nodeId = uManageHelper.GetNode(driver.DriverPars.DriverId, driver.DriverPars.ETSeries);
      if (!string.IsNullOrEmpty(nodeId))
      {
        TimeSeriesDataResponse result = await wsClient.GetTimeSeriesDataAsync(nodeId, startDate, endDate, string.Empty);
        // Keyed by calendar day, so a later value for a day overwrites an earlier one and each day
        // yields at most one record.
        Dictionary<DateTime, WeatherStationHistoryRecord> historyMap = new Dictionary<DateTime, WeatherStationHistoryRecord>();

        if (result.Status == ResponseStatus.Ok)
        {
          // Only the first series in the response is read.
          TimeSeries tsData = result.DataValues[0];

          // NaN means no 23:59:58 reading is pending for the day being processed.
          double lastET = double.NaN;

          foreach (DataValue dv in tsData.Data)
          {
            DateTime date = dv.Date;
            double numericValue = dv.Value;

            // In last-value mode every reading replaces the day's value, so each day keeps its
            // final reading in the order returned. Example: 1.2 at 10:00 and 3.4 at 22:00 on the
            // same date leave 3.4 for that date.
            if (driver.DriverPars.DailyLastET)
            {
              WeatherStationHistoryRecord hist = new WeatherStationHistoryRecord(dv.Date.Date, numericValue, 0, DepthUnit.mm);

              if (!historyMap.ContainsKey(date.Date))
              {
                historyMap.Add(date.Date, hist);
              }
              else
              {
                historyMap[date.Date] = hist;
              }
            }
            else
            {
              // In sum mode the 23:59:58 reading is held and the 23:59:59 reading becomes the
              // day's value minus it. Example: 5.0 at 23:59:58 and 5.6 at 23:59:59 give about 0.6;
              // without a 23:59:58 reading, 5.6 is used as is. Other seconds within 23:59 change
              // nothing.
              if ((date.Hour == 23) && (date.Minute == 59))
              {
                if (date.Second == 58)
                {
                  lastET = numericValue;
                }
                else if (date.Second == 59)
                {
                  double dailyET = numericValue;

                  if (!double.IsNaN(lastET))
                  {
                    dailyET = dailyET - lastET;
                  }

                  WeatherStationHistoryRecord hist = new WeatherStationHistoryRecord(dv.Date.Date, dailyET, 0, DepthUnit.mm);

                  if (!historyMap.ContainsKey(date.Date))
                    historyMap.Add(date.Date, hist);
                  else
                    historyMap[date.Date] = hist;

                  // Cleared so the next day's 23:59:59 reading cannot subtract this day's value.
                  lastET = double.NaN;
                }
              }
              else if ((date.Hour < 23) && (numericValue > 0))
              {
                // A positive reading before 23:00 is booked to the previous date, replacing any
                // value already stored for it, including one from that date's 23:59 pair. Example:
                // 4.2 at 06:00 on the 10th becomes the 9th's ET.
                lastET = numericValue;
                WeatherStationHistoryRecord hist = new WeatherStationHistoryRecord(dv.Date.Date.AddDays(-1), lastET, 0, DepthUnit.mm);

                if (!historyMap.ContainsKey(date.Date.AddDays(-1)))
                {
                  historyMap.Add(date.Date.AddDays(-1), hist);
                }
                else
                {
                  historyMap[date.Date.AddDays(-1)] = hist;
                }
              }
              else
              {
                // Reached for a reading of zero or less before 23:00, or a reading in hour 23
                // outside minute 59; either clears the pending 23:59:58 value.
                lastET = double.NaN;
              }
            }
          }

          // Dictionary enumeration order is not defined, so the records are not guaranteed to be
          // in date order.
          foreach (var hr in historyMap.Values)
          {
            historyRecords.Add(new WSDataRecord()
            {
              Date = hr.Date,
              ET = hr.ET,
              PP = hr.Rain,
            });
          }
        }
      }

      // Each id maps to its stored entity; values start as null and are filled after the lookups,
      // so an id with no stored entity stays null and its readings are dropped when saving.
      Dictionary<int, AI> ais = new Dictionary<int, AI>();
      Dictionary<int, ExternalFlag> flags = new Dictionary<int, ExternalFlag>();
      // Holds flags first, then sensors. These are the same objects as in DriverPars, so the
      // last-check times set later on them stay in the parameters.
      List<uManageItem> items = new List<uManageItem>();

      if (driver.DriverPars.Flags != null)
      {
        foreach (uManageItem item in driver.DriverPars.Flags)
        {
          // Items that are null, have an id of zero or less or have an empty name are skipped; for
          // a repeated id only the first item is kept. Flag and sensor ids are tracked separately,
          // so one id can appear in both.
          if (item == null || item.Id <= 0 || string.IsNullOrEmpty(item.Name))
            continue;

          if (!flags.ContainsKey(item.Id))
          {
            flags.Add(item.Id, null);
            items.Add(item);
          }
        }
      }

      if (driver.DriverPars.Sensors != null)
      {
        foreach (uManageItem item in driver.DriverPars.Sensors)
        {
          if (item == null || item.Id <= 0 || string.IsNullOrEmpty(item.Name))
            continue;
          if (!ais.ContainsKey(item.Id))
          {
            ais.Add(item.Id, null);
            items.Add(item);
          }
        }
      }

      if (flags.Count > 0)
      {
        ExternalFlagSAL flagSal = new ExternalFlagSAL();

        // Only returned entities whose id was requested are placed in the map.
        List<ExternalFlag> tmp = await flagSal.Get(flags.Keys.ToList());
        foreach (var f in tmp)
        {
          if (flags.ContainsKey(f.Id))
          {
            flags[f.Id] = f;
          }
        }
      }

      if (ais.Count > 0)
      {
        AnalogInputSAL aiSal = new AnalogInputSAL();

        var tmp = await aiSal.Get(ais.Keys.ToList());
        foreach (var ai in tmp)
        {
          if (ais.ContainsKey(ai.Id))
          {
            ais[ai.Id] = ai;
          }
        }
      }

      // Readings are requested from midnight two days ago up to now, whatever startDate and
      // endDate are. Example: at 14:00 on the 10th the window starts at 00:00 on the 8th.
      List<uManageHelper.SensorInfo> sensorsInfo = helper.SampleSensors(driver.DriverPars, items, DateTime.Today.AddDays(-2), DateTime.Now);

      // The override values are appended after the helper's readings; both checks also mark their
      // items as done for today.
      var tmpSensorsInfo = CheckNoChangeValue(items, ais, flags);
      if (tmpSensorsInfo != null)
      {
        sensorsInfo.AddRange(tmpSensorsInfo);
      }
      tmpSensorsInfo = SetValueAtTime(items, ais, flags);
      if (tmpSensorsInfo != null)
      {
        sensorsInfo.AddRange(tmpSensorsInfo);
      }

      // historyData is still empty at this point; SaveSensorsInfo fills it and writes it out.
      await SaveSensorsInfo(sensorsInfo, ais, flags, historyData);

      // Computed after the override checks have updated their last-check times, so checks that
      // already ran today are scheduled for tomorrow.
      driver.DriverPars.NextSample = GetNextSampleFromItems(driver.DriverPars, items);

      return historyRecords;

    }

    /// <summary>
    /// Returns the earliest due time among all enabled schedules, or DateTime.MinValue when none is
    /// enabled. MinValue also stands for "no candidate yet" in every comparison below.
    /// </summary>
    private DateTime GetNextSampleFromItems(DriverParameters driverParms, List<uManageItem> items)
    {
      DateTime result = DateTime.MinValue;
      DateTime tmp = DateTime.MinValue;

      if (items == null)
      {
        return result;
      }

      foreach (var item in items)
      {
        // Uses the same validity rules as the collection step in SampleActual.
        if (item == null || (string.IsNullOrWhiteSpace(item.Name) || item.Id <= 0))
        {
          continue;
        }

        tmp = DateTime.MinValue;

        if (item.MaxDaysWithNoValue > 0)
        {
          tmp = GetNextDayTime(item.MaxDaysWithNoValueCheckAt, item.LastCheckNoChangeValueTime);

          if ((result == DateTime.MinValue) || (result > tmp))
          {
            result = tmp;
          }
        }

        // A value of 0 means midnight and counts as enabled; only negative values turn the
        // schedule off.
        if (item.SetValueAtTime >= 0)
        {
          tmp = GetNextDayTime(item.SetValueAtTime, item.LastSetValueTime);

          if ((result == DateTime.MinValue) || (result > tmp))
          {
            result = tmp;
          }
        }

      }

        if (driverParms.SampleTime1 >= 0)
        {
          // A last check of DateTime.MaxValue makes any time already passed today roll over to
          // tomorrow.
          tmp = GetNextDayTime(driverParms.SampleTime1, DateTime.MaxValue);

          if ((result == DateTime.MinValue) || (result > tmp))
          {
            result = tmp;
          }
        }
        if (driverParms.SampleTime2 >= 0)
        {
          tmp = GetNextDayTime(driverParms.SampleTime2, DateTime.MaxValue);

          if ((result == DateTime.MinValue) || (result > tmp))
          {
            result = tmp;
          }
        }
        if (driverParms.SampleTime3 >= 0)
        {
          tmp = GetNextDayTime(driverParms.SampleTime3, DateTime.MaxValue);

          if ((result == DateTime.MinValue) || (result > tmp))
          {
            result = tmp;
          }
        }
        if (driverParms.SampleTime4 >= 0)
        {
          tmp = GetNextDayTime(driverParms.SampleTime4, DateTime.MaxValue);

          if ((result == DateTime.MinValue) || (result > tmp))
          {
            result = tmp;
          }
        }
        if (driverParms.SampleTime5 >= 0)
        {
          tmp = GetNextDayTime(driverParms.SampleTime5, DateTime.MaxValue);

          if ((result == DateTime.MinValue) || (result > tmp))
          {
            result = tmp;
          }
        }
        if (driverParms.SampleTime6 >= 0)
        {
          tmp = GetNextDayTime(driverParms.SampleTime6, DateTime.MaxValue);

          if ((result == DateTime.MinValue) || (result > tmp))
          {
            result = tmp;
          }
        }

        // The interval counts from LastSample; a LastSample before the year 2000, such as an unset
        // one, counts from midnight today. Example: LastSample 10:00 with a delay of 3600 gives
        // 11:00, even when that time has already passed.
        if (driverParms.DelayBetweenSamples > 0)
        {
          tmp = driverParms.LastSample;

          if (tmp.Year < 2000)
          {
            tmp = DateTime.Today;
          }

          tmp = tmp.AddSeconds(driverParms.DelayBetweenSamples);
          if ((result == DateTime.MinValue) || (result > tmp))
          {
            result = tmp;
          }
        }

      return result;
    }

    /// <summary>
    /// time is in seconds after midnight. A time not yet reached today is returned for today. A
    /// passed time moves to tomorrow only when lastCheck is later than 2000 and falls today;
    /// otherwise today's time is returned. Example: at 15:00 with time 36000 (10:00), a lastCheck
    /// of 10:00 today gives tomorrow at 10:00, and a lastCheck from yesterday gives today at 10:00.
    /// </summary>
    private DateTime GetNextDayTime(int time, DateTime lastCheck)
    {
      DateTime result;


      if (DateTime.Today.AddSeconds(time) >= DateTime.Now)
      {
        result = DateTime.Today.AddSeconds(time);
      }
      else // time is set on the past => lets sample tomorrow
      {
        // si el ultimo ya se ejecuto hoy => lo agendamos para maniana
        if ((lastCheck.Year > 2000) && (lastCheck >= DateTime.Today))
        {
          result = DateTime.Today.AddDays(1).AddSeconds(time);
        }
        else
        {
          // se agenda para hoy
          result = DateTime.Today.AddSeconds(time);
        }
      }

      return result;
    }

    /// <summary>
    /// Emits a fixed value at most once a day for each item whose activation time has passed and
    /// has not fired since then. Example: with SetValueAtTime 28800 it fires on the first pass
    /// after 08:00, and later passes that day skip it.
    /// </summary>
    private List<uManageHelper.SensorInfo> SetValueAtTime(List<uManageItem> items, Dictionary<int, AI> ais, Dictionary<int, ExternalFlag> flags)
    {
      List<uManageHelper.SensorInfo> results = new List<uManageHelper.SensorInfo>();

      foreach (var item in items)
      {
        if (item.SetValueAtTime < 0)
        {
          continue;
        }

        DateTime activationTime = DateTime.Today.AddSeconds(item.SetValueAtTime);

        // lo tenemos que dejar para "hoy"
        if ((activationTime <= DateTime.Now) && (item.LastSetValueTime < activationTime))
        {

          // Stamping the item before the record is built keeps it from firing again today.
          item.LastSetValueTime = DateTime.Now;

          uManageHelper.SensorInfo info = new uManageHelper.SensorInfo();
          info.Id = item.Id;
          info.Type = item.SensorType;
          // Record times are in UTC while the schedule uses local time.
          info.RecordDate = DateTime.UtcNow;

          if (item.SensorType == IccEntityType.ExternalFlag)
          {
            info.BoolValue = item.SetValueAtBoolValue;
          }
          else
          {
            info.DoubleValue = item.SetValueAtDoubleValue;
          }

          results.Add(info);
        }
      }

      return results;
    }

    /// <summary>
    /// Applies each reading to its stored entity, logs every reading whose entity exists, then
    /// saves only the entities whose tracking state changed.
    /// </summary>
    private async Task SaveSensorsInfo(List<uManageHelper.SensorInfo> sensorsInfo, Dictionary<int, AI> ais, Dictionary<int, ExternalFlag> flags, List<DataLoggerData> historyData)
    {
      // Wrapping the entities in change-tracking collections lets the TrackingState checks below
      // find the entities changed here.
      TrackableEntities.Client.ChangeTrackingCollection<AI> trackingAIs = new TrackableEntities.Client.ChangeTrackingCollection<AI>(ais.Values.ToList(), false);
      TrackableEntities.Client.ChangeTrackingCollection<ExternalFlag> trackingFlags = new TrackableEntities.Client.ChangeTrackingCollection<ExternalFlag>(flags.Values.ToList(), false);

      // One AnalogInputBL per AI id, reused for later readings of the same sensor.
      Dictionary<int, AnalogInputBL> mapAIBL = new Dictionary<int, AnalogInputBL>();

      foreach (var si in sensorsInfo)
      {
        // A reading whose id has no loaded entity is dropped entirely, including from the log.
        if (si.Type == IccEntityType.ExternalFlag)
        {
          if (flags.ContainsKey(si.Id))
          {
            ExternalFlag f = flags[si.Id];
            if (f != null)
            {
              DataLoggerData item = new DataLoggerData 
              { 
                Type = IccEntityType.ExternalFlag, 
                Time = si.RecordDate, 
                Data = si.BoolValue ? 1f : 0f, 
                Id = si.Id 
              };
              
              historyData.Add(item);

              // The entity takes a reading only when it is newer than its last sample, so an older
              // reading is logged but leaves the status unchanged. A missing LastSample counts as
              // MinValue.
              DateTime ls = f.LastSample ?? DateTime.MinValue;
              if (ls < si.RecordDate)
              {
                f.LastSample = si.RecordDate;
                f.Status = si.BoolValue;
              }
            }
          }
        }
        else
        {
          if (ais.ContainsKey(si.Id))
          {
            AI ai = ais[si.Id];
            if (ai != null)
            {
              DataLoggerData item = new DataLoggerData 
              { 
                Type = IccEntityType.AnalogInput, 
                Time = si.RecordDate, 
                Data = si.DoubleValue 
              };

              AnalogInputBL aiBL;
              if (!mapAIBL.ContainsKey(si.Id))
              {
                aiBL = new AnalogInputBL(ai);
                mapAIBL.Add(si.Id, aiBL);
              }
              else
              {
                aiBL = mapAIBL[si.Id];
              }

              // The logged value goes through GetFieldValue, while the entity update uses the raw
              // reading.
              item.Data = aiBL.GetFieldValue((float)item.Data);
              item.Id = si.Id;
              
              historyData.Add(item);

              DateTime ls = ai.LastSample ?? DateTime.MinValue;
              if (ls < si.RecordDate)
              {
                ai.LastSample = si.RecordDate;

                AnalogInputBL.Update(ai, si.DoubleValue);
              }
            }
          }
        }
      }

      // Store the values
      if (historyData.Count > 0)
      {
        DataLogger_SAL dataLoggerSal = new DataLogger_SAL();
        await dataLoggerSal.UpdateReportMeterRecords(historyData);
      }

      // Store the flags and analog inputs

      if (ais.Count > 0)
      {
        List<AI> tmp = new List<AI>();

        foreach (AI ai in ais.Values)
        {
          // Null entries for ids with no stored entity are skipped, as are AIs the loop above left
          // unchanged.
          if (ai != null && ai.TrackingState != TrackableEntities.TrackingState.Unchanged)
          {
            tmp.Add(ai);
          }
        }

        if (tmp.Count > 0)
        {
          AnalogInputSAL aiSal = new AnalogInputSAL();
          await aiSal.SaveFromField(tmp);
        }
      }

      if (flags.Count > 0)
      {
        ExternalFlagSAL fSal = new ExternalFlagSAL();

        List<ExternalFlag> tmp = new List<ExternalFlag>();

        foreach (ExternalFlag f in flags.Values)
        {
          if (f != null && f.TrackingState != TrackableEntities.TrackingState.Unchanged)
          {
            // Each changed flag is opened or closed with its own call, according to its new
            // status.
            if (f.Status)
            {
              await fSal.Open(f.Id);
            }
            else
            {
              await fSal.Close(f.Id);
            }
          }
        }
      }

    }

    /// <summary>
    /// Runs once a day after each item's check time: it counts the days since the last value change
    /// or the last forced value, whichever is more recent, and emits the configured fallback value
    /// when the count is greater than MaxDaysWithNoValue.
    /// </summary>
    private List<uManageHelper.SensorInfo> CheckNoChangeValue(List<uManageItem> items, Dictionary<int, AI> ais, Dictionary<int, ExternalFlag> flags)
    {
      List<uManageHelper.SensorInfo> results = new List<uManageHelper.SensorInfo>();

      foreach (var item in items)
      {
        if (item.MaxDaysWithNoValue <= 0)
        {
          continue;
        }

        DateTime checkNoChangeTime = DateTime.Today.AddSeconds(item.MaxDaysWithNoValueCheckAt);


        // lo tenemos que dejar para "hoy"
        if ((DateTime.Now > checkNoChangeTime) && (item.LastCheckNoChangeValueTime < checkNoChangeTime))
        {
          int daysWithNoChange = 0;
          // Dates before 2000 count as unset. When LastChangeValueTime is unset the count stays 0
          // and nothing is emitted. Example: last change on the 1st and today the 5th gives 4; a
          // forced value on the 4th lowers it to 1.
          if (item.LastChangeValueTime.Year > 2000)
          {
            daysWithNoChange = (int)(DateTime.Today - item.LastChangeValueTime.Date).TotalDays;
          }
          if (item.LastSetNoChangeValueTime.Year > 2000)
          {
            int tmp = (int)(DateTime.Today - item.LastSetNoChangeValueTime.Date).TotalDays;
            if (tmp < daysWithNoChange)
            {
              daysWithNoChange = tmp;
            }
          }

          // Stamped before the threshold test, so the check runs at most once a day whether or not
          // it emits.
          item.LastCheckNoChangeValueTime = DateTime.Now;

          // The comparison is strict: with MaxDaysWithNoValue 3, a count of 3 does not emit but 4
          // does.
          if (daysWithNoChange > item.MaxDaysWithNoValue)
          {

            // This stamp restarts the count, so the fallback value is applied again only after
            // another full period without change.
            item.LastSetNoChangeValueTime = DateTime.Now;

            uManageHelper.SensorInfo info = new uManageHelper.SensorInfo();
            info.Id = item.Id;
            info.Type = item.SensorType;
            info.RecordDate = DateTime.UtcNow;

            if (item.SensorType == IccEntityType.ExternalFlag)
            {
              info.BoolValue = item.MaxDaysWithNoValueSetBoolValue;
            }
            else
            {
              info.DoubleValue = item.MaxDaysWithNoValueSetDoubleValue;
            }

            results.Add(info);
          }
        }
      }

      return results;
    }

    /// <summary>
    /// Returns the stored NextSample unless recalculate is set. Recalculation uses the raw Flags
    /// and Sensors lists; invalid items are skipped in the helper, and a repeated id does not
    /// change the earliest time.
    /// </summary>
    public DateTime GetNextSample(IDriverData driverData, bool recalculate = false)
    {
      Driver driver = driverData as Driver;

      if (driver == null)
      {
        return DateTime.MinValue;
      }

      if (!recalculate)
      {
        return driver.DriverPars.NextSample;
      }

      List<uManageItem> items = new List<uManageItem>();
      if (driver.DriverPars.Flags != null)
        items.AddRange(driver.DriverPars.Flags);
      if (driver.DriverPars.Sensors != null)
        items.AddRange(driver.DriverPars.Sensors);

      return GetNextSampleFromItems(driver.DriverPars, items);
    }

    /// <summary>
    /// The licence is checked first, so an unlicensed driver throws before the service is
    /// contacted. A day count of 0 or less becomes 1. Example: 3 days at 14:00 on the 10th start at
    /// 00:00 on the 7th.
    /// </summary>
    public async Task<List<WSDataRecord>> Sample(IDriverData driverData, int numberOfDaysToSample)
    {

      if (!await CheckLicense())
      {
        throw new ApplicationException("No License");
      }

      if (numberOfDaysToSample <= 0)
      {
        numberOfDaysToSample = 1;
      }


      Driver driver = driverData as Driver;

      DateTime startSample = DateTime.Today.AddDays(-1 * numberOfDaysToSample);

      var records = await SampleActual(driverData, startSample, DateTime.Now);

      // LastSample is set only when SampleActual returns without throwing; it is the base for the
      // interval schedule.
      driver.DriverPars.LastSample = DateTime.Now;
      
      return records;

    }

    public async Task<string> GetDriverParameters(IDriverData driverData)
    {
      Driver driver = driverData as Driver;

      return driver.DriverParametersText;
    }

    internal static async Task<bool> CheckLicense()
    {
      string license = await GetLicenseCode();
      return await CheckLicense(license);
    }

    /// <summary>
    /// Dashes and surrounding spaces are removed and letters are uppercased before comparing, so
    /// "abcd-1234" and "ABCD1234" are checked the same way. A system id of 0 returns false.
    /// </summary>
    internal static async Task<bool> CheckLicense(string license)
    {
      if (string.IsNullOrEmpty(license))
      {
        return false;
      }

      license = license.Replace("-", string.Empty);
      license = license.Trim().ToUpper();

      ProjectSAL pSal = new ProjectSAL();

      Project p = await pSal.Get();

      int pId = pSal.SystemId;

      if (pId == 0)
      {
        return false;
      }
      
      string tmp = Utilities.CreateMD5("H1F3" + pId.ToString() + "WIQAABC");
      // Uppercasing the expected code makes the comparison match the uppercased input.
      string expectedLicense = tmp.Substring(0, 8).ToUpper();

      if (expectedLicense == license)
      {
        return true;
      }

      return false;
    }

    // Sets a new license code, storing the new value in the database
    internal static async Task<bool> SetLicense(string licenseCode)
    {
      // Only trims and uppercases; dashes stay in the stored code and are removed again by
      // CheckLicense.
      licenseCode = licenseCode.Trim().ToUpper();

      ProjectSAL pSal = new ProjectSAL();

      bool result = await pSal.SetLicenseCode("WS_uManage", licenseCode);

      return result;
    }

    internal static async Task<string> GetLicenseCode()
    {
      ProjectSAL pSal = new ProjectSAL();

      // Reads under the same key that SetLicense writes.
      string license = await pSal.GetLicense("WS_uManage");

      return license;
    }

    /// <summary>
    /// Generates an HMAC-SHA256 signature.
    /// </summary>
    /// <param name="data">The data to be signed.</param>
    /// <param name="key">The secret key.</param>
    /// <returns>The HMAC-SHA256 signature as a hexadecimal string.</returns>
    public static string GenerateHmacSHA256Signature(string data, string key)
    {
      try
      {
        // Convert the key to bytes
        byte[] keyBytes = Encoding.UTF8.GetBytes(key);

        // BitConverter gives uppercase hex pairs joined by dashes; removing the dashes leaves 64
        // characters for the 32-byte hash.
        using (HMACSHA256 hmacSha256 = new HMACSHA256(keyBytes))
        {
          // Convert the data to bytes
          byte[] dataBytes = Encoding.UTF8.GetBytes(data);

          // Compute the HMAC-SHA256 hash
          byte[] hashBytes = hmacSha256.ComputeHash(dataBytes);

          // Convert the hash to a hexadecimal string
          return BitConverter.ToString(hashBytes).Replace("-", "");
        }
      }
      catch (Exception ex)
      {
        throw ex;
      }
    }
  }
}
