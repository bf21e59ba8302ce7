/*
 * Creates Impact entities for a field unit. The synchronous CreateImpact only sets FieldUnitId.
 * The async one also awaits a name from validationList, passing "Name" and a start that
 * ProjectBL.GetNewNameStart builds from the Factory_Impact resource string and fieldUnitAccessId.
 */
using System;
using System.ComponentModel.Composition;
using SYTAREX.Domain;
using SYTAREX.Resources;
using System.Threading.Tasks;
using SYTAREX.Application.Validation;


namespace SYTAREX.Application.Factories
{
    [Export]
    public class ImpactFactory
    {
        public async Task<Impact> CreateImpact(int fuId, ValidationFUImpacts validationList, int? fieldUnitAccessId)
        {
            Impact impact = new Impact();
            await SetDefault(impact, fuId, validationList, fieldUnitAccessId);
            return impact;
        }

        public Impact CreateImpact(int fuId)
        {
            Impact impact = new Impact();
            SetDefault(impact, fuId);
            return impact;
        }

        /// <summary>
        /// Only Router is copied; the target's FieldUnitId and Name stay as they were.
        /// </summary>
        public void CopyFromAnother(Impact source, Impact target)
        {
            target.Router = source.Router;
        }

        /// <summary>
        /// Two-argument calls resolve to this overload. The async SetDefault runs it first, so
        /// FieldUnitId is set before the name lookup.
        /// </summary>
        private void SetDefault(Impact impact, int fuId)
        {
            impact.FieldUnitId = fuId;
        }

        public async Task SetDefault(Impact impact, int fuId, ValidationFUImpacts validationList, int? fieldUnitAccessId)
        {
            this.SetDefault(impact, fuId);
            string suggestedName = IccDictionary.Factory_Impact;
            suggestedName = ProjectBL.GetNewNameStart(fieldUnitAccessId, suggestedName);
            impact.Name = await validationList.GetNextEmptyValue("Name", suggestedName);
        }
    }
}
