/*
 * Creates Piccolo entities for a field unit with Version 1 and ForceEnterInstallationData set. The
 * async path also gives each one the next free name from the validation list, built from a prefix
 * adjusted by ProjectBL.GetNewNameStart.
 */
using SYTAREX.Domain;
using System;
using System.ComponentModel.Composition;
using SYTAREX.Application.Validation;
using System.Threading.Tasks;
using TrackableEntities;

namespace SYTAREX.Application.Factories
{
    [Export]
    public class PiccoloFactory
    {
        public DefaultsId DefaultId { get; set; }
        public async Task<SYTAREX.Domain.Piccolo> CreatePiccolo(int fuId, ValidationFUPiccolos validationList, int? fieldUnitAccessId)
        {
            var newEntity = new SYTAREX.Domain.Piccolo();
            await SetDefault(newEntity, fuId, validationList, fieldUnitAccessId);
            return newEntity;
        }

        public SYTAREX.Domain.Piccolo CreatePiccolo(int fuId)
        {
            var newEntity = new SYTAREX.Domain.Piccolo();
            SetDefault(newEntity, fuId);
            return newEntity;
        }

        /// <summary>
        /// Only the two foreign keys are copied; Name, Version and FieldUnitId stay as the target
        /// already had them.
        /// </summary>
        public void CopyFromAnother(Piccolo source, Piccolo target)
        {
            target.IOModuleTypeId = source.IOModuleTypeId;
            target.PIUId = source.PIUId;
        }

        public void SetDefault(SYTAREX.Domain.Piccolo piccolo, int fuId)
        {
            piccolo.FieldUnitId = fuId;
            piccolo.Version = 1;
            piccolo.ForceEnterInstallationData = true;
        }

        public async Task SetDefault(SYTAREX.Domain.Piccolo piccolo, int fuId, ValidationFUPiccolos validationList, int? fieldUnitAccessId)
        {
            SetDefault(piccolo, fuId);
            string newNameStart = SYTAREX.Resources.IccDictionary.Factory_PiccoloXR;
            newNameStart = ProjectBL.GetNewNameStart(fieldUnitAccessId, newNameStart);
            piccolo.Name = await validationList.GetNextEmptyValue("Name", newNameStart);
        }
    }
}
