using SYTAREX.Application.Validation;
using SYTAREX.Domain;
using SYTAREX.Resources;
using System;
using System.ComponentModel.Composition;
using System.Threading.Tasks;

namespace SYTAREX.Application.Factories
{
    /// <summary>
    /// DefaultId is not read by any method here.
    /// </summary>
    [Export]
    public class DummyFlagFactory
    {
        #region Create
        public DefaultsId DefaultId { get; set; }

        /// <summary>
        /// Leaves Name unset; the caller must assign one.
        /// </summary>
        public DummyFlag CreateDummyFlag(int fuId)
        {
            //create the DummyFlag
            DummyFlag dummyFlag = new DummyFlag();

            //set the default values
            SetDefault(dummyFlag, fuId);

            return dummyFlag;
        }

        #endregion

        #region Other Methods
        /// <summary>
        /// Copies only burst and history flags; unit and name stay with the target.
        /// </summary>
        public void CopyFromOther(DummyFlag source, DummyFlag target)
        {
            target.IsBurst = source.IsBurst;
            target.RecordHistory = source.RecordHistory;
        }

        public void SetDefault(DummyFlag dummyFlag, int fuId)
        {
            //some props are set to FK or PK, they will be updated on the hub side and the appropriate update will be pushed to the client
            dummyFlag.FieldUnitId = fuId;
            dummyFlag.RecordHistory = false;
        }
		  #endregion
        
        public async Task<DummyFlag> CreateDummyFlag(int fuId, ValidationDummyFlags validationList,int? fieldUnitAccessId)
        {
            //create the DummyFlag
            DummyFlag dummyFlag = new DummyFlag();

            //set the default values
            await SetDefault(dummyFlag, fuId, validationList, fieldUnitAccessId);

            return dummyFlag;
        }

        /// <summary>
        /// Base defaults run first and never set Name, so the generated name stays. Throws when
        /// validationList is null.
        /// </summary>
        public async Task SetDefault(DummyFlag dummyFlag, int fuId, ValidationDummyFlags validationList,int? fieldUnitAccessId)
        {
            SetDefault(dummyFlag, fuId);
            string nameStart = IccDictionary.IOConnectionDef_InternalFlagAutoNameStart;
            nameStart = ProjectBL.GetNewNameStart(fieldUnitAccessId, nameStart);
            dummyFlag.Name = await validationList.GetNextEmptyValue("Name", nameStart);
        }
    }
}
