/*
 * Creates Condition records with an empty description, the If type and Active set on. Both
 * execution dates are raised to a 1900 floor when they fall before it. The async overloads then
 * add a Name taken from a validation list, starting from the condition prefix.
 */
using SYTAREX.Domain;
using SYTAREX.Application.Validation;
using SYTAREX.Resources;
using System.ComponentModel.Composition;
using System.Threading.Tasks;

namespace SYTAREX.Application.Factories
{
    [Export]
    public class ConditionFactory
    {
        public Condition CreateCondition()
        {
            var condition = new Condition();
            SetDefault(condition);
            return condition;
        }

        public void SetDefault(Condition condition)
        {
            if (condition.Description == null)
            {
                condition.Description = string.Empty;
            }
            // A DateTime left at its default has year 1, which is below the 1900 floor, so it is
            // replaced with the value built on the next line. Later dates are kept as they are.
            if (condition.ExecuteAfterStarted.Year < 1900)
            {
                condition.ExecuteAfterStarted = new System.DateTime(1900, 1, 1);
            }
            if (condition.ExecuteForStarted.Year < 1900)
            {
                condition.ExecuteForStarted = new System.DateTime(1900, 1, 1);
            }
            condition.Description = string.Empty;
            // New conditions start with the plain If type and active.
            condition.IfType = (byte)Condition.IfTypes.If;
            condition.Active = true; 
            
        }

        public async Task<Condition> CreateCondition(ValidationConditions validationList)
        {
            var condition = new Condition();
            await SetDefault(condition, validationList);
            return condition;
        }

        /// <summary>
        /// The defaults run before the awaited name lookup, so Name is the last field set.
        /// </summary>
        public async Task SetDefault(Condition condition, ValidationConditions validationList)
        {
            SetDefault(condition);
            condition.Name = await validationList.GetNextEmptyValue(nameof(condition.Name), IccDictionary.ConditionDef_ConditionAutoNameStart);
        }
    }
}
