/*
 * Lists the digital outputs of one field unit as child branches. GetSytarexItems asks DOValveSAL
 * for the unit's lookups and turns each into a SytarexItemData, returning null on a service error.
 * CreateChildBranch wraps each item in a DigitalOutputOPC that loads its own leaves, so this
 * branch has none.
 */
using SYTAREX.Application;
using SYTAREX.OPC.Helper;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using System.Collections.Generic;

namespace QuaveTo.Entities
{
  internal class DigitalOutputsOPC : BaseBranch
  {
    private int fieldUnitId;

    public DigitalOutputsOPC(int fieldUnitId) { this.fieldUnitId = fieldUnitId; }

    protected override List<SytarexItemData> GetSytarexItems()
    {
      DOValveSAL doValveSal = new DOValveSAL();
      List<DigitalOutputLookupData> lookupByFieldUnit = doValveSal.GetLookupByFieldUnitSync(fieldUnitId, false);
      if (doValveSal.ErrorCode != SytarexServerErrorCodes.NoError)
        return null;
      List<SytarexItemData> sytarexItemDataList = new List<SytarexItemData>();
      // One item per lookup, in the service's order, carrying the lookup's Id, Name and
      // Description.
      foreach (DigitalOutputLookupData outputLookupData in lookupByFieldUnit)
        sytarexItemDataList.Add(new SytarexItemData(outputLookupData.Id, outputLookupData.Name, outputLookupData.Description));
      return sytarexItemDataList;
    }

    protected override BaseBranch CreateSubItemType(string branch) { return null; }

    protected override BaseBranch CreateChildBranch(SytarexItemData lookup)
    {
      return new DigitalOutputOPC(fieldUnitId, lookup);
    }

    protected override void LoadLeaves() { }
  }
}
