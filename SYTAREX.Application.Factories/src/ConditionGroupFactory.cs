/*
 * Creates ConditionGroup records. The plain path only fills in a missing Description. The async
 * path then asks the validation list for a Name, starting from the group prefix.
 */
using SYTAREX.Domain;
using SYTAREX.Application.Validation;
using SYTAREX.Resources;
using System.ComponentModel.Composition;
using System.Threading.Tasks;

namespace SYTAREX.Application.Factories
{
    [Export]
    public class ConditionGroupFactory
    {
        public ConditionGroup CreateConditionGroup()
        {
            var conditionGroup = new ConditionGroup();
            SetDefault(conditionGroup);
            return conditionGroup;
        }

        public void SetDefault(ConditionGroup conditionGroup)
        {
            // Only a null Description is replaced; existing text, even an empty string, is kept.
            if (conditionGroup.Description == null)
            {
                conditionGroup.Description = string.Empty;
            }
        }

        public async Task<ConditionGroup> CreateConditionGroup(ValidationConditionGroups validationList)
        {
            var conditionGroup = new ConditionGroup();
            await SetDefault(conditionGroup, validationList);
            return conditionGroup;
        }

        /// <summary>
        /// Callers must await this before reading Name, because Name is assigned only after the
        /// lookup completes.
        /// </summary>
        public async Task SetDefault(ConditionGroup conditionGroup, ValidationConditionGroups validationList)
        {
            SetDefault(conditionGroup);
            conditionGroup.Name = await validationList.GetNextEmptyValue(nameof(conditionGroup.Name), IccDictionary.ConditionGroupDef_ConditionGroupAutoNameStart);
        }
    }
}
