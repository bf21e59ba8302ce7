/*
 * Holds one station's settings as a DriverParameters object and converts them to and from XML text
 * for storage. The text constructor loads that XML, keeps usable parameters when parsing fails or
 * returns nothing, and assigns a new DriverId when none was stored.
 */
using System;
using System.Collections.Generic;
using SYTAREX.Application.Helper;
using SYTAREX.External;
using SYTAREX.External.WeatherStation;
using SYTAREX.Resources;

namespace SYTAREX.External.WS.uManage
{
  public class Driver : IDriverData
  {
    DriverInfo driverInfo;

    DriverInfo IDriverData.DriverInfo
    {
      get
      {
        if (driverInfo == null)
        {
          driverInfo = new DriverInfo
          {
            Guid = new Guid("{41D90B46-6D6D-4620-84F7-8051158614B0}"),
            Name = "uManage",
            Description = "uManage™ by Netafim",
            MajorVersion = 1,
            MinorVersion = 0,
          };
        }
        // HasSpecialSamples is set on every read, not only when the info object is first built.
        driverInfo.HasSpecialSamples = true;
        return driverInfo;
      }
    }

    public string DriverDetailsPreview
    {
      get
      {
        // With no DriverPars the preview is an empty string rather than an exception.
        if (DriverPars == null)
          return string.Empty;

        return string.Format("{0} {1}", SytarexDictionary.ServerAddress, DriverPars.ServerAddress);
      }
    }

    public string DriverParametersText
    {
      get
      {
        try
      {
        List<Type> knownTypes;
        knownTypes = new List<Type>();
        // The item type is registered as known so the serializer can handle the Flags and Sensors
        // lists, which hold these items.
        knownTypes.Add(typeof(uManageItem));

        return Common.XmlHelper.SerializeToXML(DriverPars, knownTypes);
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
          List<Type> knownTypes;
          knownTypes = new List<Type>();
          knownTypes.Add(typeof(uManageItem));

          DriverPars = Common.XmlHelper.DeserializeFromXML<DriverParameters>(value, knownTypes);
        }
        catch (Exception ex)
        {
          // A parse failure is only logged, so DriverPars keeps whatever it held before; a null
          // result is replaced with new parameters just below.
          SytarexLogging.MainLogDebugMessage(ex.ToString());
        }

        if (DriverPars == null)
          DriverPars = new DriverParameters();
      }
    }

    public DriverParameters DriverPars { get; set; }

    public Driver()
    {
      DriverPars = new DriverParameters();
    }
    
    public Driver(string parameters)
    {
      // Runs the XML setter, so DriverPars is not null afterwards; a new Guid is generated only
      // when the stored id is Guid.Empty.
      DriverParametersText = parameters;

      //si es uno nuevo o en el archivo venia vacio => lo generamos
      if (DriverPars != null && DriverPars.DriverId == Guid.Empty)
      {
        DriverPars.DriverId = Guid.NewGuid();
      }
    }


  }
}
