/*
 * Creates FertType records whose only default is a Name obtained from the validation list,
 * starting from the resource prefix.
 */
using SYTAREX.Domain;
using SYTAREX.Resources;
using SYTAREX.Application.Validation;
using System.ComponentModel.Composition;
using System.Threading.Tasks;

namespace SYTAREX.Application.Factories
{
    [Export]
    public class FertTypeFactory
    {
        public async Task<FertType> CreateFertType(ValidationFertTypes validationList)
        {
            var fertType = new FertType();
            await this.FillDefault(fertType, validationList);

            return fertType;
        }

        /// <summary>
        /// The prefix is used as it is and not passed through ProjectBL, so no field unit access id
        /// affects the name.
        /// </summary>
        public async Task FillDefault(FertType fertType, ValidationFertTypes validationList)
        {
            var newName = IccDictionary.Factory_FertTypeName;
            fertType.Name = await validationList.GetNextEmptyValue(nameof(fertType.Name), newName);
        }
    }
}
