/*
 * Presents one external flag as an OPC branch with two boolean leaves: a status that
 * UpdateFromClient saves back to the service, and a sample trigger. The constructor builds and
 * registers both leaves unloaded. LoadLeaves fetches the flag from ExternalFlagSAL, fills the
 * leaves, keeps the flag in Entity and subscribes to realtime changes. Field changes reach the
 * Status leaf through UpdateValueFromField.
 */
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.OPC.Helper;
using SYTAREX.Service.Interfaces;
using System.Collections.Generic;

namespace QuaveTo.Entities
{
  internal class ExternalFlagOPC : BaseBranch
  {

    #region Leaves

    private const string StatusLeaf = "Status";

    private const string SampleLeaf = "Sample";

    #endregion

    #region Fields

    private SytarexItemData lookup;

    private ItemData itemData;

    private int fieldUnitId;

    #endregion

    public ExternalFlagOPC(int fieldUnitId, SytarexItemData lookup)
    {
      this.fieldUnitId = fieldUnitId;
      this.lookup = lookup;

      // CreateLeaves must precede the RegisterLeaf calls, which index the itemData it assigns.
      CreateLeaves();
      RegisterLeaf(StatusLeaf, itemData.DataFields[StatusLeaf]);
      RegisterLeaf(SampleLeaf, itemData.DataFields[SampleLeaf]);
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

    private void CreateLeaves()
    {
      itemData = new ItemData()
      {
        Public = false,
        IsLoaded = false,
        itemDefs = new ConfigDefs()
        {
          accRight = 1,
          quality = 64,
          scanRate = 100
        },
        DataFields =
        {
          {
            StatusLeaf,
            new ItemData ()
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
                signalType = SignalType.INTERN,
                signalTypeSpecified = true
              },
              Quality = Quality.Assumed,
              Timestamp = 0,
              name = StatusLeaf,
              Value = false
            }
          },
          {
            SampleLeaf,
            new ItemData ()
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
          }
        }
      };
    }

    /// <summary>
    /// Entity, both leaves and the subscription are set only when the lookup is non-null and the
    /// fetch reports NoError. Otherwise the leaves stay Assumed and both update methods do nothing.
    /// </summary>
    protected override void LoadLeaves()
    {
      if (lookup == null)
        return;
      ExternalFlagSAL externalFlagSal = new ExternalFlagSAL();
      ExternalFlag externalFlag = externalFlagSal.GetSync(lookup.Id);
      if (externalFlagSal.ErrorCode != SytarexServerErrorCodes.NoError)
        return;
      Entity = externalFlag;
      ItemData statusItem = GetItemData(StatusLeaf);
      statusItem.Owner = this;
      statusItem.Value = externalFlag.Status;
      statusItem.Timestamp = externalFlagSal.TimeStamp;
      statusItem.Quality = Quality.Good;
      statusItem.IsLoaded = true;
      ItemData sampleItem = GetItemData(SampleLeaf);
      sampleItem.Owner = this;
      // Sample always loads as false; it carries no field state and matters only when a client
      // writes it.
      sampleItem.Value = false;
      sampleItem.Timestamp = externalFlagSal.TimeStamp;
      sampleItem.Quality = Quality.Good;
      sampleItem.IsLoaded = true;
      Helper.updater.SubscribeNotifications(externalFlag, this, ExternalFlagBL.RealtimeDatabaseProperties, externalFlagSal.TimeStamp);
    }

    protected override List<ItemData> UpdateValueFromField(string property, object value, long timeStamp)
    {
      if (!(Entity is ExternalFlag entity))
        return null;
      List<ItemData> itemDataList = new List<ItemData>();
      // The realtime property name and the leaf name are both "Status", so the leaf constant also
      // serves as the property key; any other property yields an empty list. The (bool) cast
      // throws on null or on a value that is not a bool.
      if (property == StatusLeaf)
      {
        entity.Status = (bool) value;
        ItemData dataField = itemData.DataFields[StatusLeaf];
        dataField.Value = entity.Status;
        dataField.Timestamp = timeStamp;
        itemDataList.Add(dataField);
      }
      return itemDataList;
    }

    internal override void UpdateFromClient(ItemData itemData, object value)
    {
      ExternalFlagSAL externalFlagSal = new ExternalFlagSAL();
      if (!(Entity is ExternalFlag entity))
        return;
      new TrackableEntities.Client.ChangeTrackingCollection<ExternalFlag>(new ExternalFlag[1]
      {
        entity
      });
      switch (itemData.name)
      {
        case StatusLeaf:
          // The new status goes into the local entity before saving, so if the save fails, Entity
          // still holds the client's value. The (bool) cast throws on a value that is not a bool.
          entity.Status = (bool) value;
          // On success, the object returned by SaveSync replaces the local entity, and it is stored
          // back into Entity at the end of the method.
          ExternalFlag saved = externalFlagSal.SaveSync(entity);
          if (externalFlagSal.ErrorCode == SytarexServerErrorCodes.NoError)
            entity = saved;
          break;
        case SampleLeaf:
          // Any written value starts the sample for the flag's field unit; the value itself is not
          // read.
          externalFlagSal.SampleSync(entity.FieldUnitId);
          break;
      }
      Entity = entity;
    }
  }
}
