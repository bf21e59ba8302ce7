using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.OPC.Helper;
using SYTAREX.Service.Interfaces;
using System.Collections.Generic;

namespace QuaveTo.Entities
{
  /// <summary>
  /// Branch exposing one digital output valve as boolean status leaves and double water totals. It
  /// has no child branches; its leaves are built in the constructor and filled later by LoadLeaves.
  /// </summary>
  internal class DigitalOutputOPC : BaseBranch
  {
    #region Leaves

    private const string StatusLeaf = "Status";

    private const string ManualStatusLeaf = "ManualStatus";

    private const string HWFailureLeaf = "HWFailure";

    private const string CommFailureLeaf = "CommFailure";

    private const string SampleLeaf = "Sample";

    private const string DailyAccLeaf = "DailyAcc";

    private const string YesterdayAccLeaf = "YesterdayAcc";

    private const string WeeklyAccLeaf = "WeeklyAcc";

    private const string MonthlyAccLeaf = "MonthlyAcc";

    private const string YearlyAccLeaf = "YearlyAcc";

    #endregion

    #region Fields

    private SytarexItemData lookup;

    private ItemData itemData;

    private int fieldUnitId;

    #endregion

    public DigitalOutputOPC(int fieldUnitId, SytarexItemData lookup) 
    {
      this.fieldUnitId = fieldUnitId;
      this.lookup = lookup;

      // CreateLeaves must run before the RegisterLeaf calls, because they read the leaf items from
      // the itemData it builds.
      CreateLeaves();
      RegisterLeaf(StatusLeaf, itemData.DataFields[StatusLeaf]);
      RegisterLeaf(ManualStatusLeaf, itemData.DataFields[ManualStatusLeaf]);
      RegisterLeaf(HWFailureLeaf, itemData.DataFields[HWFailureLeaf]);
      RegisterLeaf(CommFailureLeaf, itemData.DataFields[CommFailureLeaf]);
      RegisterLeaf(SampleLeaf, itemData.DataFields[SampleLeaf]);
      RegisterLeaf(DailyAccLeaf, itemData.DataFields[DailyAccLeaf]);
      RegisterLeaf(YesterdayAccLeaf, itemData.DataFields[YesterdayAccLeaf]);
      RegisterLeaf(WeeklyAccLeaf, itemData.DataFields[WeeklyAccLeaf]);
      RegisterLeaf(MonthlyAccLeaf, itemData.DataFields[MonthlyAccLeaf]);
      RegisterLeaf(YearlyAccLeaf, itemData.DataFields[YearlyAccLeaf]);
    }

    protected override BaseBranch CreateChildBranch(SytarexItemData lookup)
    {
      return null;
    }

    protected override BaseBranch CreateSubItemType(string branch)
    {
      return null;
    }

    protected override List<SytarexItemData> GetSytarexItems()
    {
      return null;
    }

    /// <summary>
    /// Builds the template leaves with Assumed quality, timestamp 0 and default values until
    /// LoadLeaves fills them. accRight is 1 for status and totals, 3 for ManualStatus and 2 for
    /// Sample, matching the INP, INOUT and OUT signal types.
    /// </summary>
    private void CreateLeaves()
    {
      itemData = new ItemData
      {
        Public = false,
        IsLoaded = false,
        itemDefs = new ConfigDefs
        {
          accRight = 1,
          quality = 64,
          scanRate = 100
        },
        DataFields =
        {
          {
            StatusLeaf,
            new ItemData
            {
              IsLoaded = false,
              Owner = this,
              itemDefs = new ConfigDefs()
              {
                accRight = 1,
                accRightSpecified = true,
                activeDef = true,
                dataType = drvtypes.Type.GetQName(typeof(System.Boolean)),
                dataTypeSpecified = true,
                quality = 64,
                qualitySpecified = true,
                scanRate = 100,
                scanRateSpecified = true,
                signalType = SignalType.INP,
                signalTypeSpecified = true
              },
              Quality = Quality.Assumed,
              Timestamp = 0,
              name = StatusLeaf,
              Value = false
            }
          },
          {
            ManualStatusLeaf,
            new ItemData
            {
              IsLoaded = false,
              Owner = this,
              itemDefs = new ConfigDefs()
              {
                accRight = 3,
                accRightSpecified = true,
                activeDef = true,
                dataType = drvtypes.Type.GetQName(typeof(System.Boolean)),
                dataTypeSpecified = true,
                quality = 64,
                qualitySpecified = true,
                scanRate = 100,
                scanRateSpecified = true,
                signalType = SignalType.INOUT,
                signalTypeSpecified = true
              },
              Quality = Quality.Assumed,
              Timestamp = 0,
              name = ManualStatusLeaf,
              Value = false
            }
          },
          {
            HWFailureLeaf,
            new ItemData
            {
              IsLoaded = false,
              Owner = this,
              itemDefs = new ConfigDefs()
              {
                accRight = 1,
                accRightSpecified = true,
                activeDef = true,
                dataType = drvtypes.Type.GetQName(typeof(System.Boolean)),
                dataTypeSpecified = true,
                quality = 64,
                qualitySpecified = true,
                scanRate = 100,
                scanRateSpecified = true,
                signalType = SignalType.INP,
                signalTypeSpecified = true
              },
              Quality = Quality.Assumed,
              Timestamp = 0,
              name = HWFailureLeaf,
              Value = false
            }
          },
          {
            CommFailureLeaf,
            new ItemData
            {
              IsLoaded = false,
              Owner = this,
              itemDefs = new ConfigDefs()
              {
                accRight = 1,
                accRightSpecified = true,
                activeDef = true,
                dataType = drvtypes.Type.GetQName(typeof(System.Boolean)),
                dataTypeSpecified = true,
                quality = 64,
                qualitySpecified = true,
                scanRate = 100,
                scanRateSpecified = true,
                signalType = SignalType.INP,
                signalTypeSpecified = true
              },
              Quality = Quality.Assumed,
              Timestamp = 0,
              name = CommFailureLeaf,
              Value = false
            }
          },
          {
            SampleLeaf,
            new ItemData
            {
              IsLoaded = false,
              Owner = this,
              itemDefs = new ConfigDefs()
              {
                accRight = 2,
                accRightSpecified = true,
                activeDef = true,
                dataType = drvtypes.Type.GetQName(typeof(System.Boolean)),
                dataTypeSpecified = true,
                quality = 64,
                qualitySpecified = true,
                scanRate = 100,
                scanRateSpecified = true,
                signalType = SignalType.OUT,
                signalTypeSpecified = true
              },
              Quality = Quality.Assumed,
              Timestamp = 0,
              name = SampleLeaf,
              Value = false
            }
          },
          {
            DailyAccLeaf,
            new ItemData
            {
              IsLoaded = false,
              Owner = this,
              itemDefs = new ConfigDefs()
              {
                accRight = 1,
                accRightSpecified = true,
                activeDef = true,
                dataType = drvtypes.Type.GetQName(typeof(System.Double)),
                dataTypeSpecified = true,
                quality = 64,
                qualitySpecified = true,
                scanRate = 100,
                scanRateSpecified = true,
                signalType = SignalType.INP,
                signalTypeSpecified = true
              },
              Quality = Quality.Assumed,
              Timestamp = 0,
              name = DailyAccLeaf,
              Value = 0
            }
          },
          {
            YesterdayAccLeaf,
            new ItemData
            {
              IsLoaded = false,
              Owner = this,
              itemDefs = new ConfigDefs()
              {
                accRight = 1,
                accRightSpecified = true,
                activeDef = true,
                dataType = drvtypes.Type.GetQName(typeof(System.Double)),
                dataTypeSpecified = true,
                quality = 64,
                qualitySpecified = true,
                scanRate = 100,
                scanRateSpecified = true,
                signalType = SignalType.INP,
                signalTypeSpecified = true
              },
              Quality = Quality.Assumed,
              Timestamp = 0,
              name = YesterdayAccLeaf,
              Value = 0
            }
          },
          {
            WeeklyAccLeaf,
            new ItemData
            {
              IsLoaded = false,
              Owner = this,
              itemDefs = new ConfigDefs()
              {
                accRight = 1,
                accRightSpecified = true,
                activeDef = true,
                dataType = drvtypes.Type.GetQName(typeof(System.Double)),
                dataTypeSpecified = true,
                quality = 64,
                qualitySpecified = true,
                scanRate = 100,
                scanRateSpecified = true,
                signalType = SignalType.INP,
                signalTypeSpecified = true
              },
              Quality = Quality.Assumed,
              Timestamp = 0,
              name = WeeklyAccLeaf,
              Value = 0
            }
          },
          {
            MonthlyAccLeaf,
            new ItemData
            {
              IsLoaded = false,
              Owner = this,
              itemDefs = new ConfigDefs()
              {
                accRight = 1,
                accRightSpecified = true,
                activeDef = true,
                dataType = drvtypes.Type.GetQName(typeof(System.Double)),
                dataTypeSpecified = true,
                quality = 64,
                qualitySpecified = true,
                scanRate = 100,
                scanRateSpecified = true,
                signalType = SignalType.INP,
                signalTypeSpecified = true
              },
              Quality = Quality.Assumed,
              Timestamp = 0,
              name = MonthlyAccLeaf,
              Value = 0
            }
          },
          {
            YearlyAccLeaf,
            new ItemData
            {
              IsLoaded = false,
              Owner = this,
              itemDefs = new ConfigDefs()
              {
                accRight = 1,
                accRightSpecified = true,
                activeDef = true,
                dataType = drvtypes.Type.GetQName(typeof(System.Double)),
                dataTypeSpecified = true,
                quality = 64,
                qualitySpecified = true,
                scanRate = 100,
                scanRateSpecified = true,
                signalType = SignalType.INP,
                signalTypeSpecified = true
              },
              Quality = Quality.Assumed,
              Timestamp = 0,
              name = YearlyAccLeaf,
              Value = 0
            }
          }
        }
      };
    }

    /// <summary>
    /// Reads the valve and fills every leaf with Good quality and the service timestamp. When
    /// lookup is null or the read returns an error code, the leaves keep their Assumed defaults and
    /// no realtime subscription is made.
    /// </summary>
    protected override void LoadLeaves()
    {
      if (lookup == null)
        return;
      DOValveSAL doValveSAL1 = new DOValveSAL();
      DOValve doValve = doValveSAL1.GetSync(lookup.Id);
      if (doValveSAL1.ErrorCode != SytarexServerErrorCodes.NoError)
        return;
      // Entity must be set here because UpdateValueFromField and UpdateFromClient do nothing
      // unless it holds a DOValve.
      Entity = doValve;
      Unit.Units source = (Unit.Units) new ProjectSAL().GetSync().WaterQuantityUnit;
      Unit.Units destination = Unit.Units.CubicMeter;
      CacheData cache = Helper.Cache;
      // The unit is looked up in the cache only to label the totals. If the cache or unit is
      // missing, the values are still converted but carry no Unit property.
      Unit unit2 = cache != null ? cache.GetUnit((int) source) : null;
      ItemData itemData1 = GetItemData(StatusLeaf);
      itemData1.Owner = this;
      // StatusBits is read as flags using the masks 4, 2, 8 and 16 for Status, ManualStatus,
      // HWFailure and CommFailure. UpdateValueFromField uses the same masks, so both places must
      // change together.
      itemData1.Value = Util.CheckBit(doValve.StatusBits, 4);
      itemData1.Timestamp = doValveSAL1.TimeStamp;
      itemData1.Quality = Quality.Good;
      itemData1.IsLoaded = true;
      itemData1 = GetItemData(ManualStatusLeaf);
      itemData1.Owner = this;
      itemData1.Value = Util.CheckBit(doValve.StatusBits, 2);
      itemData1.Timestamp = doValveSAL1.TimeStamp;
      itemData1.Quality = Quality.Good;
      itemData1.IsLoaded = true;
      itemData1 = GetItemData(HWFailureLeaf);
      itemData1.Owner = this;
      itemData1.Value = Util.CheckBit(doValve.StatusBits, 8);
      itemData1.Timestamp = doValveSAL1.TimeStamp;
      itemData1.Quality = Quality.Good;
      itemData1.IsLoaded = true;
      itemData1 = GetItemData(CommFailureLeaf);
      itemData1.Owner = this;
      itemData1.Value = Util.CheckBit(doValve.StatusBits, 16);
      itemData1.Timestamp = doValveSAL1.TimeStamp;
      itemData1.Quality = Quality.Good;
      itemData1.IsLoaded = true;
      itemData1 = GetItemData(SampleLeaf);
      itemData1.Owner = this;
      // Sample is a write-only trigger, so it is always reported as false whatever was last
      // written.
      itemData1.Value = false;
      itemData1.Timestamp = doValveSAL1.TimeStamp;
      itemData1.Quality = Quality.Good;
      itemData1.IsLoaded = true;
      itemData1 = GetItemData(DailyAccLeaf);
      itemData1.Owner = this;
      // Arguments are passed as (destination, source), with source taken from the project's
      // WaterQuantityUnit and destination as cubic meters. Each total below uses the same call.
      double dd = UnitBL.Convert(destination, source, doValve.AccDay);
      itemData1.Value = dd;
      itemData1.Timestamp = doValveSAL1.TimeStamp;
      itemData1.Quality = Quality.Good;
      itemData1.IsLoaded = true;
      if (unit2 != null)
        itemData1.itemDefs.properties = new PropertyDef[1]
        {
          new PropertyDef(100, "Unit", "Pulse Unit", unit2.Abbreviation)
        };
      itemData1 = GetItemData(YesterdayAccLeaf);
      itemData1.Owner = this;
      dd = UnitBL.Convert(destination, source, doValve.AccYesterday);
      itemData1.Value = dd;
      itemData1.Timestamp = doValveSAL1.TimeStamp;
      itemData1.Quality = Quality.Good;
      itemData1.IsLoaded = true;
      if (unit2 != null)
        itemData1.itemDefs.properties = new PropertyDef[1]
        {
          new PropertyDef(100, "Unit", "Pulse Unit", unit2.Abbreviation)
        };
      itemData1 = GetItemData(WeeklyAccLeaf);
      itemData1.Owner = this;
      itemData1 = GetItemData(WeeklyAccLeaf);
      itemData1.Owner = this;
      dd = UnitBL.Convert(destination, source, doValve.AccWeek);
      itemData1.Value = dd;
      itemData1.Timestamp = doValveSAL1.TimeStamp;
      itemData1.Quality = Quality.Good;
      itemData1.IsLoaded = true;
      if (unit2 != null)
        itemData1.itemDefs.properties = new PropertyDef[1]
        {
          new PropertyDef(100, "Unit", "Pulse Unit", unit2.Abbreviation)
        };
      itemData1 = GetItemData(MonthlyAccLeaf);
      itemData1.Owner = this;
      dd = UnitBL.Convert(destination, source, doValve.AccMonth);
      itemData1.Value = dd;
      itemData1.Timestamp = doValveSAL1.TimeStamp;
      itemData1.Quality = Quality.Good;
      itemData1.IsLoaded = true;
      if (unit2 != null)
        itemData1.itemDefs.properties = new PropertyDef[1]
        {
          new PropertyDef(100, "Unit", "Pulse Unit", unit2.Abbreviation)
        };
      itemData1 = GetItemData(YearlyAccLeaf);
      itemData1.Owner = this;
      dd = UnitBL.Convert(destination, source, doValve.AccYear);
      itemData1.Value = dd;
      itemData1.Timestamp = doValveSAL1.TimeStamp;
      itemData1.Quality = Quality.Good;
      itemData1.IsLoaded = true;
      if (unit2 != null)
        itemData1.itemDefs.properties = new PropertyDef[1]
        {
          new PropertyDef(100, "Unit", "Pulse Unit", unit2.Abbreviation)
        };
      // Subscribing last means realtime changes only arrive once Entity and all leaves hold loaded
      // values.
      Helper.updater.SubscribeNotifications(doValve, this, DigitalOutputBL.RealtimeDatabaseProperties, doValveSAL1.TimeStamp);
    }

    /// <summary>
    /// Applies one realtime property change to Entity and returns the leaves that changed. It
    /// returns null when no valve is loaded, and an empty list for a property it does not handle or
    /// a null total.
    /// </summary>
    protected override List<ItemData> UpdateValueFromField(string property, object value, long timeStamp)
    {
      if (!(Entity is DOValve entity))
        return null;
      List<ItemData> itemDataList = new List<ItemData>();
      ItemData dataField;
      // The cached project is used first, and the service is queried only when there is none.
      Project project = ProjectBL.GetProject();
      if (project == null)
      {
        project = new ProjectSAL().GetSync();
      }
      Unit.Units source = (Unit.Units) project.WaterQuantityUnit;
      Unit.Units destination = Unit.Units.CubicMeter;
      switch (property)
      {
        case "StatusBits":
          // A null value is accepted for StatusBits; the four flags are then computed from the
          // null bits.
          entity.StatusBits = (int?) value;
          bool flag1 = Util.CheckBit(entity.StatusBits, 4);
          bool flag2 = Util.CheckBit(entity.StatusBits, 2);
          bool flag3 = Util.CheckBit(entity.StatusBits, 8);
          bool flag4 = Util.CheckBit(entity.StatusBits, 16);
          dataField = itemData.DataFields[StatusLeaf];
          dataField.Value = flag1;
          dataField.Timestamp = timeStamp;
          itemDataList.Add(dataField);
          dataField = itemData.DataFields[ManualStatusLeaf];
          dataField.Value = flag2;
          dataField.Timestamp = timeStamp;
          itemDataList.Add(dataField);
          dataField = itemData.DataFields[HWFailureLeaf];
          dataField.Value = flag3;
          dataField.Timestamp = timeStamp;
          itemDataList.Add(dataField);
          dataField = itemData.DataFields[CommFailureLeaf];
          dataField.Value = flag4;
          dataField.Timestamp = timeStamp;
          itemDataList.Add(dataField);
          break;
        case "AccDay":
          if (value == null)
            break;
          // Incoming totals go through the same UnitBL.Convert call as in LoadLeaves before being
          // stored on the entity, so a realtime update matches the loaded value.
          double dd1 = System.Convert.ToDouble(value);
          entity.AccDay = UnitBL.Convert(destination, source, dd1);
          dataField = itemData.DataFields[DailyAccLeaf];
          dataField.Value = entity.AccDay;
          dataField.Timestamp = timeStamp;
          itemDataList.Add(dataField);
          break;
        case "AccYesterday":
          if (value == null)
            break;
          double dd2 = System.Convert.ToDouble(value);
          entity.AccYesterday = UnitBL.Convert(destination, source, dd2);
          dataField = itemData.DataFields[YesterdayAccLeaf];
          dataField.Value = entity.AccYesterday;
          dataField.Timestamp = timeStamp;
          itemDataList.Add(dataField);
          break;
        case "AccWeek":
          if (value == null)
            break;
          double dd3 = System.Convert.ToDouble(value);
          entity.AccWeek = UnitBL.Convert(destination, source, dd3);
          dataField = itemData.DataFields[WeeklyAccLeaf];
          dataField.Value = entity.AccWeek;
          dataField.Timestamp = timeStamp;
          itemDataList.Add(dataField);
          break;
        case "AccMonth":
          if (value == null)
            break;
          double dd4 = System.Convert.ToDouble(value);
          entity.AccMonth = UnitBL.Convert(destination, source, dd4);
          dataField = itemData.DataFields[MonthlyAccLeaf];
          dataField.Value = entity.AccMonth;
          dataField.Timestamp = timeStamp;
          itemDataList.Add(dataField);
          break;
        case "AccYear":
          if (value == null)
            break;
          double dd5 = System.Convert.ToDouble(value);
          entity.AccYear = UnitBL.Convert(destination, source, dd5);
          dataField = itemData.DataFields[YearlyAccLeaf];
          dataField.Value = entity.AccYear;
          dataField.Timestamp = timeStamp;
          itemDataList.Add(dataField);
          break;
      }
      return itemDataList;
    }

    /// <summary>
    /// Sends operator writes to the control system. The leaf value is not changed here, so any new
    /// state appears through a later realtime update.
    /// </summary>
    internal override void UpdateFromClient(ItemData itemData, object value)
    {
      DOValveSAL doValveSal = new DOValveSAL();
      if (!(Entity is DOValve entity))
        return;
      new TrackableEntities.Client.ChangeTrackingCollection<DOValve>(new DOValve[1]
      {
        entity
      });
      switch (itemData.name)
      {
        case ManualStatusLeaf:
          // A ManualStatus write that is not a bool is ignored. true opens the valve manually and
          // false closes it, both with DateTime.MaxValue as the time argument.
          if (!(value is bool))
            break;
          if ((bool) value)
            doValveSal.OpenManuallySync(entity.Id, System.DateTime.MaxValue);
          else
            doValveSal.CloseManuallySync(entity.Id, System.DateTime.MaxValue);
          break;
        case SampleLeaf:
          // Any write to Sample, whatever its value, asks the whole field unit for a sample.
          doValveSal.SampleSync(entity.FieldUnitId, true);
          break;
      }
    }
  }
}
