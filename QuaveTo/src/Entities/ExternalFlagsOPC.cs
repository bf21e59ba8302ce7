/*
 * Lists the external flags of one field unit as child branches. GetSytarexItems turns each
 * ExternalFlagSAL lookup into a SytarexItemData, returning null on a service error.
 * CreateChildBranch wraps each item in an ExternalFlagOPC built with the same field unit. The
 * branch has no leaves of its own, so LoadLeaves is empty.
 */
using SYTAREX.Application;
using SYTAREX.OPC.Helper;
using SYTAREX.Service.Interfaces;
using System.Collections.Generic;

namespace QuaveTo.Entities
{
  internal class ExternalFlagsOPC : BaseBranch
  {
    private int fieldUnitId;
    public ExternalFlagsOPC(int fieldUnitId)
    {
      this.fieldUnitId = fieldUnitId;
    }

    protected override List<SytarexItemData> GetSytarexItems()
    {
      ExternalFlagSAL externalFlagSal = new ExternalFlagSAL();
      List<LookupData> lookupSync = externalFlagSal.GetLookupSync(fieldUnitId);
      if (externalFlagSal.ErrorCode != SytarexServerErrorCodes.NoError)
        return null;
      List<SytarexItemData> sytarexItemDataList = new List<SytarexItemData>();
      foreach (LookupData lookupData in lookupSync)
      {
        SytarexItemData sytarexItemData = new SytarexItemData(lookupData.Id, lookupData.Name, lookupData.Description);
        sytarexItemDataList.Add(sytarexItemData);
      }
      return sytarexItemDataList;
    }

    protected override BaseBranch CreateSubItemType(string branch)
    {
      return null;
    }
    protected override BaseBranch CreateChildBranch(SytarexItemData lookup)
    {
      return new ExternalFlagOPC(fieldUnitId, lookup);
    }

    protected override void LoadLeaves()
    {
    }
  }
}
