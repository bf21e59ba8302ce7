/*
 * Holds the connection, credential and sampling settings for one driver as plain mutable
 * properties. Most string fields start empty, the driver id starts as Guid.Empty, and the six
 * sample times start at -1. TextParameters exposes only the server address as text. NextSample can
 * be set only from within this assembly.
 */
using System;
using System.Collections.Generic;
using SYTAREX.External.WeatherStation;

namespace SYTAREX.External.WS.uManage
{
  public class DriverParameters
  {
    /// <summary>
    /// Unlike the other string fields this has no initializer, so ETSeries returns null until
    /// assigned.
    /// </summary>
    private string etSeries;
    private Guid driverId = Guid.Empty;
    private string serverAddress = string.Empty;
    private string preview = string.Empty;
    private string userName = string.Empty;
    private string password = string.Empty;
    private int delayBetweenSamples = 0;
    /// <summary>
    /// The 0 initializers on the six sample times are replaced by -1 in the constructor, so a new
    /// instance holds 0 only if a caller sets it.
    /// </summary>
    private int sampleTime1 = 0;
    private int sampleTime2 = 0;
    private int sampleTime3 = 0;
    private int sampleTime4 = 0;
    private int sampleTime5 = 0;
    private int sampleTime6 = 0;


    public DriverParameters()
    {
      // For those that contains -1 as default value should be ignored
      sampleTime1 = -1;
      sampleTime2 = -1;
      sampleTime3 = -1;
      sampleTime4 = -1;
      sampleTime5 = -1;
      sampleTime6 = -1;
    }

    public string TextParameters
    {
      // Formats only the server address; if ServerAddress was set to null, the ToString call
      // throws.
      get => string.Format("{0}", this.serverAddress.ToString());
    }

    public Guid DriverId { get { return driverId; } set { driverId = value; } }

    public string ServerAddress { get { return serverAddress; } set { serverAddress = value; } }

    public string Preview { get { return preview; } set { preview = value; } }

    public string UserName { get { return userName; } set { userName = value; } }

    public string Password { get { return password; } set { password = value; } }

    public string ETSeries { get { return etSeries; } set { etSeries = value; } }

    public bool DailyLastET { get; set; }

    public int DelayBetweenSamples { get { return delayBetweenSamples; } set { delayBetweenSamples = value; } }

    public int SampleTime1 { get { return sampleTime1; } set { sampleTime1 = value; } }
    public int SampleTime2 { get { return sampleTime2; } set { sampleTime2 = value; } }
    public int SampleTime3 { get { return sampleTime3; } set { sampleTime3 = value; } }
    public int SampleTime4 { get { return sampleTime4; } set { sampleTime4 = value; } }
    public int SampleTime5 { get { return sampleTime5; } set { sampleTime5 = value; } }
    public int SampleTime6 { get { return sampleTime6; } set { sampleTime6 = value; } }

    /// <summary>
    /// Flags and Sensors have no initializer, so both are null until assigned.
    /// </summary>
    public List<uManageItem> Flags { get; set; }

    public List<uManageItem> Sensors { get; set; }

    public DateTime NextSample { get; internal set; }

    public DateTime LastSample { get; set; }
  }
}
