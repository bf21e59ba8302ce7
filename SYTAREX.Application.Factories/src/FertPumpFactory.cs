/*
 * Creates FertPump entities with default settings and copies settings between pumps. The
 * synchronous path creates a pump and applies SetDefault(fertPump, fuId). The async path applies
 * the same defaults, then sets Name from ValidationFertPumps.GetNextEmptyValue and also sets
 * LeakControl and UnopenTimeout. CopyFromOther copies a fixed set of control settings, including
 * the FertFarmID link.
 */
using SYTAREX.Application.Validation;
using SYTAREX.Domain;
using SYTAREX.Resources;
using System;
using System.ComponentModel.Composition;
using System.Threading.Tasks;

namespace SYTAREX.Application.Factories
{
    [Export]
    public class FertPumpFactory
    {

        #region Create
        /// <summary>
        /// Only this overload sets Name, LeakControl and UnopenTimeout. The synchronous
        /// CreateFertPump leaves those three as the FertPump type gives them.
        /// </summary>
        public async Task<FertPump> CreateFertPump(int fuId,ValidationFertPumps validationList,int? fieldUnitAccessId)
        {
            FertPump fertPump = new FertPump();

            //set the default values
            await SetDefault(fertPump, fuId, validationList, fieldUnitAccessId);

            return fertPump;
        }

        public FertPump CreateFertPump(int fuId)
        {
            FertPump fertPump = new FertPump();

            //set the default values
            SetDefault(fertPump, fuId);

            return fertPump;
        }
        #endregion

        #region Other Methods
        public void CopyFromOther(FertPump source, FertPump target)
        {
            target.CloseWhenFiltering = source.CloseWhenFiltering;
            target.FertFarmID = source.FertFarmID;
            target.IsBurst = source.IsBurst;
            target.LeakControl = source.LeakControl;
            target.MinimumPulsesPerInterval = source.MinimumPulsesPerInterval;
            target.MinimumTimePerInterval = source.MinimumTimePerInterval;
            target.RemoteScanTime = source.RemoteScanTime;
            target.UnopenTimeout = source.UnopenTimeout;
            target.MeterType = source.MeterType;
            target.MaxFertWaterRatio = source.MaxFertWaterRatio;
        }

        /// <summary>
        /// Reference ids such as MeterID, OutputID, FertFarmID and AnalogOutputId start at 0.
        /// Runtime values (RemainingPrefert, RemainingFert, Status, FertFlow) are zeroed, so a new
        /// pump starts with no carried-over values.
        /// </summary>
        public void SetDefault(FertPump fertPump, int fuId)
        {
            //some props are set Id, they will be updated on the hub side and the appropriate update will be pushed to the client
            fertPump.FieldUnitID = fuId;
            fertPump.Description = string.Empty;
            fertPump.MeterID = 0;
            fertPump.OutputID = 0;
            fertPump.FertFarmID = 0;
            fertPump.IsBurst = false;
            fertPump.CloseWhenFiltering = true;
            fertPump.MinimumPulsesPerInterval = 4;
            fertPump.MinimumTimePerInterval = 60;
            fertPump.AnalogOutputId = 0;
            fertPump.RemainingPrefert = 0;
            fertPump.RemainingFert = 0;
            fertPump.Status = 0;
            fertPump.FertFlow = 0;
            fertPump.AccessId = 0;
            fertPump.MaxFertWaterRatio = 3.0;
            fertPump.MaxLiterPerDunam = 30;
		}
		
      public async Task SetDefault(FertPump fertPump, int fuId, ValidationFertPumps validationList,int? fieldUnitAccessId)
      {
            SetDefault(fertPump, fuId);
            string nameStart = IccDictionary.Factory_FertPump;
            nameStart = ProjectBL.GetNewNameStart(fieldUnitAccessId, nameStart);
            fertPump.Name = await validationList.GetNextEmptyValue("Name", nameStart);
            // These are set after the base defaults, so they apply only on the async path; the
            // synchronous SetDefault does not assign them.
            fertPump.LeakControl = 3;
            fertPump.UnopenTimeout = 900;
        }
        #endregion
    }
}
