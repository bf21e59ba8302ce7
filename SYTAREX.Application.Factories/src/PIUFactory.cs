/*
 * Creates PIU entities linked to a field unit. The async path also assigns the next free name from
 * the validation list, using a prefix adjusted by ProjectBL.GetNewNameStart.
 */
using SYTAREX.Domain;
using System.ComponentModel.Composition;
using SYTAREX.Application.Validation;
using System.Threading.Tasks;

namespace SYTAREX.Application.Factories
{
    [Export]
    public class PIUFactory
    {
        public async Task<SYTAREX.Domain.PIU> CreatePIU(int fuId, ValidationFUPIUs validationList, int? fieldUnitAccessId)
        {
            var newEntity = new SYTAREX.Domain.PIU();
            await SetDefault(newEntity, fuId, validationList, fieldUnitAccessId);
            return newEntity;
        }

        public SYTAREX.Domain.PIU CreatePIU(int fuId)
        {
            var newEntity = new SYTAREX.Domain.PIU();
            SetDefault(newEntity, fuId);
            return newEntity;
        }

        public async Task SetDefault(SYTAREX.Domain.PIU piu, int fuId, ValidationFUPIUs validationList, int? fieldUnitAccessId)
        {
            SetDefault(piu, fuId);
            string newNameStart = SYTAREX.Resources.IccDictionary.Factory_PIU;
            newNameStart = ProjectBL.GetNewNameStart(fieldUnitAccessId, newNameStart);
            piu.Name = await validationList.GetNextEmptyValue("Name", newNameStart);
        }

        /// <summary>
        /// Private, so outside callers reach it only through CreatePIU or the async SetDefault; it
        /// sets nothing but FieldUnitId.
        /// </summary>
        private void SetDefault(SYTAREX.Domain.PIU piu, int fuId)
        {
            piu.FieldUnitId = fuId;
        }
    
        public void CopyFromAnother(PIU source, PIU target)
        {
        }
    }
}
