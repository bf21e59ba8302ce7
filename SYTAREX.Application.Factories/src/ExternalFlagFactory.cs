using SYTAREX.Application.Validation;
using SYTAREX.Domain;
using SYTAREX.Resources;
using System.ComponentModel.Composition;
using System.Threading.Tasks;

namespace SYTAREX.Application.Factories
{
    /// <summary>
    /// DefaultId is not read by any method here.
    /// </summary>
    [Export]
    public class ExternalFlagFactory
    {
        #region Create
        public DefaultsId DefaultId { get; set; }

        /// <summary>
        /// Leaves Name unset; the caller must assign one.
        /// </summary>
        public ExternalFlag CreateExternalFlag(int fuId)
        {
            //create the ExternalFlag
            ExternalFlag externalFlag = new ExternalFlag();

            //set the default values
            SetDefault(externalFlag, fuId);
            return externalFlag;
        }

        #endregion

        #region Other Methods
        /// <summary>
        /// Only the history flag is copied; everything else stays with the target.
        /// </summary>
        public void CopyFromOther(ExternalFlag source, ExternalFlag target)
        {
            target.RecordHistory = source.RecordHistory;
        }

        public void SetDefault(ExternalFlag externalFlag, int fuId)
        {
            //some props are set to FK or PK, they will be updated on the hub side and the appropriate update will be pushed to the client
            externalFlag.FieldUnitId = fuId;
            externalFlag.RecordHistory = false;
        }
		  #endregion

        public async Task<ExternalFlag> CreateExternalFlag(int fuId,ValidationExternalFlags validationList,int? fieldUnitAccessId)
        {
            //create the ExternalFlag
            ExternalFlag externalFlag = new ExternalFlag();

            //set the default values
            await SetDefault(externalFlag, fuId,validationList,fieldUnitAccessId);
            return externalFlag;
        }

        /// <summary>
        /// Throws when validationList is null.
        /// </summary>
        public async Task SetDefault(ExternalFlag externalFlag, int fuId,ValidationExternalFlags validationList,int? fieldUnitAccessId)
        {
            SetDefault(externalFlag, fuId);
            string nameStart = IccDictionary.IOConnectionDef_ExternalFlagAutoNameStart;
            nameStart = ProjectBL.GetNewNameStart(fieldUnitAccessId, nameStart);
            externalFlag.Name = await validationList.GetNextEmptyValue("Name", nameStart);
        }

    }
}
