/*
 * Creates SrcDec records for a field unit. The plain SetDefault sets the unit and turns
 * ForceEnterInstallationData on. The async path also adds a Name built from the resource prefix,
 * the field unit access id and the validation list. CopyFromAnother copies only the module type
 * and adapter links.
 */
using SYTAREX.Domain;
using SYTAREX.Application.Validation;
using System.ComponentModel.Composition;
using SYTAREX.Resources;
using System.Threading.Tasks;
using System;

namespace SYTAREX.Application.Factories
{
    [Export]
    public class SrcDecFactory
    {
        public DefaultsId DefaultId { get; set; }

        public async Task<SrcDec> CreateSrcDec(int fuId, ValidationSrcDecs validationList, int? fieldUnitAccessId)
        {
            var srcDec = new SrcDec();
            await SetDefault(srcDec, fuId, validationList, fieldUnitAccessId);
            return srcDec;
        }

        public SrcDec CreateSrcDec(int fuId)
        {
            var srcDec = new SrcDec();
            SetDefault(srcDec, fuId);
            return srcDec;
        }

        /// <summary>
        /// The target's Name, FieldUnitId and ForceEnterInstallationData are not changed.
        /// Afterwards target refers to the same adapter id as the source.
        /// </summary>
        public void CopyFromAnother(SrcDec source, SrcDec target)
        {
            target.IOModuleTypeId = source.IOModuleTypeId;
            target.AdapterId = source.AdapterId;
        }

        public void SetDefault(SrcDec srcDec, int fuId)
        {
            srcDec.FieldUnitId = fuId;
            srcDec.ForceEnterInstallationData = true;
        }

        /// <summary>
        /// The awaited name lookup comes last, after the plain defaults.
        /// </summary>
        public async Task SetDefault(SrcDec srcDec, int fuId, ValidationSrcDecs validationList, int? fieldUnitAccessId)
        {
            SetDefault(srcDec, fuId);
            var newName = IccDictionary.Factory_SrcDec;
            newName = ProjectBL.GetNewNameStart(fieldUnitAccessId, newName);

            srcDec.Name = await validationList.GetNextEmptyValue(nameof(srcDec.Name), newName);
        }
    }
}
