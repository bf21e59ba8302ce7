/*
 * Presents one digital output valve as an OPC branch with leaves for four status flags, a sample
 * trigger and five flow accumulators. The constructor builds and registers every leaf in an
 * unloaded state. LoadLeaves then fetches the valve from DOValveSAL, fills the leaves with Good
 * quality, keeps the valve in Entity and subscribes to realtime changes. Field changes go through
 * UpdateValueFromField, which rewrites the matching leaves and the cached valve. Client writes go
 * through UpdateFromClient to the valve service.
 */
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.OPC.Helper;
using SYTAREX.Service.Interfaces;
using System.Collections.Generic;

namespace QuaveTo.Entities
{
  /// <summary>
  /// A leaf-only branch: CreateChildBranch, CreateSubItemType and GetSytarexItems all return null,
  /// so it has no child branches.
  /// </summary>
  internal class DigitalOutputOPC : BaseBranch
  {
    #region Leaves

    /// <summary>
    /// Each leaf name is used three ways: as its DataFields key, as the name given to RegisterLeaf
    /// and GetItemData, and as the leaf's own name property. All three must stay equal.
    /// </summary>
    private const string StatusLeaf = "Status";

    private const string ManualStatusLeaf = "ManualStatus";

    private const string HWFailureLeaf = "HWFailure";

    private const string CommFailureLeaf = "CommFailure";

    private const string SampleLeaf = "Sample";

    /// <summary>
    /// The five accumulator leaves are typed as double; the status, failure and sample leaves are
    /// boolean.
    /// </summary>
    private const string DailyAccLeaf = "DailyAcc";

    private const string YesterdayAccLeaf = "YesterdayAcc";

    private const string WeeklyAccLeaf = "WeeklyAcc";

    private const string MonthlyAccLeaf = "MonthlyAcc";

    private const string YearlyAccLeaf = "YearlyAcc";

    #endregion

    #region Fields

    /// <summary>
    /// Identifies the valve to fetch; while it is null, LoadLeaves returns at once and the leaves
    /// never load.
    /// </summary>
    private SytarexItemData lookup;

    /// <summary>
    /// Parent item whose DataFields holds all ten leaves. CreateLeaves assigns it, and
    /// UpdateValueFromField reads the leaves from it directly by key.
    /// </summary>
    private ItemData itemData;

    private int fieldUnitId;

    #endregion

    public DigitalOutputOPC(int fieldUnitId, SytarexItemData lookup) 
    {
      this.fieldUnitId = fieldUnitId;
      this.lookup = lookup;

      // CreateLeaves must run first, because the RegisterLeaf calls below index
      // itemData.DataFields and itemData is null until CreateLeaves assigns it.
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
    /// Builds the parent item and all ten leaves unloaded: IsLoaded false, Quality Assumed,
    /// Timestamp 0, and a false or zero value. The leaves share quality 64 and scan rate 100 and
    /// differ in data type, access right and signal type. ManualStatus is the only INOUT leaf and
    /// Sample the only OUT leaf; these are the two leaves UpdateFromClient acts on.
    /// </summary>
    private void CreateLeaves()
    {
      // Writing DataFields = { ... } without new calls Add on the collection the new ItemData
      // already exposes rather than assigning one, so ItemData has to create DataFields itself.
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
    /// Fetches the valve by lookup.Id and, only if the service reports NoError, fills every leaf
    /// and stamps it with the service timestamp, Good quality and IsLoaded. It then subscribes this
    /// branch to realtime changes. On a null lookup or a service error it returns before setting
    /// Entity, so the leaves stay Assumed and both update methods find no DOValve and do nothing.
    /// </summary>
    protected override void LoadLeaves()
    {
      if (lookup == null)
        return;
      DOValveSAL doValveSAL = new DOValveSAL();
      DOValve doValve = doValveSAL.GetSync(lookup.Id);
      if (doValveSAL.ErrorCode != SytarexServerErrorCodes.NoError)
        return;
      // Entity is set only here, and UpdateValueFromField and UpdateFromClient act only when it
      // holds a DOValve.
      Entity = doValve;
      // The project's water quantity unit is read once and reused for all five accumulator
      // conversions. It also selects the cached unit whose abbreviation is attached to those
      // leaves.
      Unit.Units source = (Unit.Units) new ProjectSAL().GetSync().WaterQuantityUnit;
      Unit.Units destination = Unit.Units.CubicMeter;
      CacheData cache = Helper.Cache;
      // Without a cache the unit stays null, so the accumulators still load their values but get
      // no Unit property.
      Unit unit = cache != null ? cache.GetUnit((int) source) : null;
      ItemData data = GetItemData(StatusLeaf);
      data.Owner = this;
      // Each flag is CheckBit of StatusBits with its own constant: Status 4, ManualStatus 2,
      // HWFailure 8, CommFailure 16. UpdateValueFromField uses the same pairs, so a change here
      // has to be made there too.
      data.Value = Util.CheckBit(doValve.StatusBits, 4);
      data.Timestamp = doValveSAL.TimeStamp;
      data.Quality = Quality.Good;
      data.IsLoaded = true;
      data = GetItemData(ManualStatusLeaf);
      data.Owner = this;
      data.Value = Util.CheckBit(doValve.StatusBits, 2);
      data.Timestamp = doValveSAL.TimeStamp;
      data.Quality = Quality.Good;
      data.IsLoaded = true;
      data = GetItemData(HWFailureLeaf);
      data.Owner = this;
      data.Value = Util.CheckBit(doValve.StatusBits, 8);
      data.Timestamp = doValveSAL.TimeStamp;
      data.Quality = Quality.Good;
      data.IsLoaded = true;
      data = GetItemData(CommFailureLeaf);
      data.Owner = this;
      data.Value = Util.CheckBit(doValve.StatusBits, 16);
      data.Timestamp = doValveSAL.TimeStamp;
      data.Quality = Quality.Good;
      data.IsLoaded = true;
      data = GetItemData(SampleLeaf);
      data.Owner = this;
      // Sample carries no field state; it always loads as false and is acted on only when written
      // through UpdateFromClient.
      data.Value = false;
      data.Timestamp = doValveSAL.TimeStamp;
      data.Quality = Quality.Good;
      data.IsLoaded = true;
      data = GetItemData(DailyAccLeaf);
      data.Owner = this;
      // UnitBL.Convert receives cubic metre first and the project unit second, the same argument
      // order UpdateValueFromField uses for incoming accumulator values.
      double total = UnitBL.Convert(destination, source, doValve.AccDay);
      data.Value = total;
      data.Timestamp = doValveSAL.TimeStamp;
      data.Quality = Quality.Good;
      data.IsLoaded = true;
      // The properties array is replaced, not appended to, so loading again still leaves exactly
      // one Unit property on the leaf.
      if (unit != null)
        data.itemDefs.properties = new PropertyDef[1]
        {
          new PropertyDef(100, "Unit", "Pulse Unit", unit.Abbreviation)
        };
      data = GetItemData(YesterdayAccLeaf);
      data.Owner = this;
      total = UnitBL.Convert(destination, source, doValve.AccYesterday);
      data.Value = total;
      data.Timestamp = doValveSAL.TimeStamp;
      data.Quality = Quality.Good;
      data.IsLoaded = true;
      if (unit != null)
        data.itemDefs.properties = new PropertyDef[1]
        {
          new PropertyDef(100, "Unit", "Pulse Unit", unit.Abbreviation)
        };
      data = GetItemData(WeeklyAccLeaf);
      data.Owner = this;
      data = GetItemData(WeeklyAccLeaf);
      data.Owner = this;
      total = UnitBL.Convert(destination, source, doValve.AccWeek);
      data.Value = total;
      data.Timestamp = doValveSAL.TimeStamp;
      data.Quality = Quality.Good;
      data.IsLoaded = true;
      if (unit != null)
        data.itemDefs.properties = new PropertyDef[1]
        {
          new PropertyDef(100, "Unit", "Pulse Unit", unit.Abbreviation)
        };
      data = GetItemData(MonthlyAccLeaf);
      data.Owner = this;
      total = UnitBL.Convert(destination, source, doValve.AccMonth);
      data.Value = total;
      data.Timestamp = doValveSAL.TimeStamp;
      data.Quality = Quality.Good;
      data.IsLoaded = true;
      if (unit != null)
        data.itemDefs.properties = new PropertyDef[1]
        {
          new PropertyDef(100, "Unit", "Pulse Unit", unit.Abbreviation)
        };
      data = GetItemData(YearlyAccLeaf);
      data.Owner = this;
      total = UnitBL.Convert(destination, source, doValve.AccYear);
      data.Value = total;
      data.Timestamp = doValveSAL.TimeStamp;
      data.Quality = Quality.Good;
      data.IsLoaded = true;
      if (unit != null)
        data.itemDefs.properties = new PropertyDef[1]
        {
          new PropertyDef(100, "Unit", "Pulse Unit", unit.Abbreviation)
        };
      // Subscribes only after every leaf holds its loaded value, passing the property list
      // DigitalOutputBL defines and the load timestamp.
      Helper.updater.SubscribeNotifications(doValve, this, DigitalOutputBL.RealtimeDatabaseProperties, doValveSAL.TimeStamp);
    }

    protected override List<ItemData> UpdateValueFromField(string property, object value, long timeStamp)
    {
      if (!(Entity is DOValve entity))
        return null;
      List<ItemData> itemDataList = new List<ItemData>();
      ItemData dataField;
      // The unit comes from ProjectBL's project when one is available; otherwise a ProjectSAL
      // service call is made on every such update.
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
          // Unboxing to int? accepts a boxed int or null; any other boxed type, such as a long,
          // throws InvalidCastException. A StatusBits change always returns all four flag leaves,
          // including those whose bit did not change.
          entity.StatusBits = (int?) value;
          bool status = Util.CheckBit(entity.StatusBits, 4);
          bool manualStatus = Util.CheckBit(entity.StatusBits, 2);
          bool hwFailure = Util.CheckBit(entity.StatusBits, 8);
          bool commFailure = Util.CheckBit(entity.StatusBits, 16);
          dataField = itemData.DataFields[StatusLeaf];
          dataField.Value = status;
          dataField.Timestamp = timeStamp;
          itemDataList.Add(dataField);
          dataField = itemData.DataFields[ManualStatusLeaf];
          dataField.Value = manualStatus;
          dataField.Timestamp = timeStamp;
          itemDataList.Add(dataField);
          dataField = itemData.DataFields[HWFailureLeaf];
          dataField.Value = hwFailure;
          dataField.Timestamp = timeStamp;
          itemDataList.Add(dataField);
          dataField = itemData.DataFields[CommFailureLeaf];
          dataField.Value = commFailure;
          dataField.Timestamp = timeStamp;
          itemDataList.Add(dataField);
          break;
        // Each accumulator case works the same way: a null value leaves both entity and leaf as
        // they were. Otherwise the value is turned into a double, passed through UnitBL.Convert,
        // and written to both the entity and its leaf so the two stay equal.
        case "AccDay":
          if (value == null)
            break;
          double accDay = System.Convert.ToDouble(value);
          entity.AccDay = UnitBL.Convert(destination, source, accDay);
          dataField = itemData.DataFields[DailyAccLeaf];
          dataField.Value = entity.AccDay;
          dataField.Timestamp = timeStamp;
          itemDataList.Add(dataField);
          break;
        case "AccYesterday":
          if (value == null)
            break;
          double accYesterday = System.Convert.ToDouble(value);
          entity.AccYesterday = UnitBL.Convert(destination, source, accYesterday);
          dataField = itemData.DataFields[YesterdayAccLeaf];
          dataField.Value = entity.AccYesterday;
          dataField.Timestamp = timeStamp;
          itemDataList.Add(dataField);
          break;
        case "AccWeek":
          if (value == null)
            break;
          double accWeek = System.Convert.ToDouble(value);
          entity.AccWeek = UnitBL.Convert(destination, source, accWeek);
          dataField = itemData.DataFields[WeeklyAccLeaf];
          dataField.Value = entity.AccWeek;
          dataField.Timestamp = timeStamp;
          itemDataList.Add(dataField);
          break;
        case "AccMonth":
          if (value == null)
            break;
          double accMonth = System.Convert.ToDouble(value);
          entity.AccMonth = UnitBL.Convert(destination, source, accMonth);
          dataField = itemData.DataFields[MonthlyAccLeaf];
          dataField.Value = entity.AccMonth;
          dataField.Timestamp = timeStamp;
          itemDataList.Add(dataField);
          break;
        case "AccYear":
          if (value == null)
            break;
          double accYear = System.Convert.ToDouble(value);
          entity.AccYear = UnitBL.Convert(destination, source, accYear);
          dataField = itemData.DataFields[YearlyAccLeaf];
          dataField.Value = entity.AccYear;
          dataField.Timestamp = timeStamp;
          itemDataList.Add(dataField);
          break;
      }
      return itemDataList;
    }

    /// <summary>
    /// Forwards client writes to the valve service. A ManualStatus write opens or closes the valve
    /// manually, with DateTime.MaxValue as the second argument, and a Sample write requests a
    /// sample for the valve's field unit. Writes to other leaves, or writes made before a valve is
    /// loaded, are ignored, and no leaf value is changed here.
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
          // A non-bool value, including null, is dropped without any service call.
          if (!(value is bool))
            break;
          if ((bool) value)
            doValveSal.OpenManuallySync(entity.Id, System.DateTime.MaxValue);
          else
            doValveSal.CloseManuallySync(entity.Id, System.DateTime.MaxValue);
          break;
        case SampleLeaf:
          // Any written value starts the sample; the value itself is never read, and the field
          // unit is taken from the loaded entity.
          doValveSal.SampleSync(entity.FieldUnitId, true);
          break;
      }
    }
  }
}
