/*
 * Builds DI entities for a field unit and resets or copies their settings. The synchronous
 * CreateDI creates a DI and applies SetDefault(di, fuId). The async overload does the same and
 * then assigns Name through the async SetDefault, which needs a ValidationDIs list and the field
 * unit access id. CopyFromOther moves only four settings between existing DIs and keeps the
 * target's FieldUnitId and Name.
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
    public class DIFactory
    {
        #region Create
        public DefaultsId DefaultId { get; set; }

        public DI CreateDI(int fuId)
        {
            //create the DI
            DI di = new DI();

            //set the default values
            SetDefault(di, fuId);

            return di;
        }

        #endregion
        
        #region Other Methods
        public void CopyFromOther(DI source, DI target)
        {
            target.IsBurst = source.IsBurst;
            target.RecordHistory = source.RecordHistory;
            target.StabilityTimeOn = source.StabilityTimeOn;
            target.StabilityTimeOff = source.StabilityTimeOff;
        }

        /// <summary>
        /// Sets the field unit link and fixed defaults. IsBurst and Name are not touched here, so a
        /// new DI keeps whatever values the type gives them.
        /// </summary>
        public void SetDefault(DI di, int fuId)
        {
            di.FieldUnitId = fuId;
            di.StabilityTimeOn = 60;
            di.StabilityTimeOff = null;
            di.CountersResetDate = DateTime.UtcNow;
            di.IsDPSwitch = false;
            di.RecordHistory = false;
        }
		  #endregion
        
        	public async Task<DI> CreateDI(int fuId, ValidationDIs validationList,int? fieldUnitAccessId)
        {
            //create the DI
            DI di = new DI();

            //set the default values
            await SetDefault(di, fuId, validationList, fieldUnitAccessId);

            return di;
        }

        /// <summary>
        /// Base defaults run first, then the name. The prefix from IccDictionary is passed through
        /// ProjectBL.GetNewNameStart with the access id, and the result of GetNextEmptyValue for
        /// the "Name" property becomes di.Name.
        /// </summary>
        public async Task SetDefault(DI di, int fuId, ValidationDIs validationList,int? fieldUnitAccessId)
        {
            SetDefault(di, fuId);
            string nameStart = IccDictionary.IOConnectionDef_DigitalInputAutoNameStart;
            nameStart = ProjectBL.GetNewNameStart(fieldUnitAccessId, nameStart);
            di.Name = await validationList.GetNextEmptyValue("Name", nameStart);
        }
    }
}
