/*
 * Creates ConditionThen records whose only default is Value 0. The overloads that take a
 * validation list reach the same result and assign no name.
 */
using SYTAREX.Domain;
using SYTAREX.Application.Validation;
using System.ComponentModel.Composition;

namespace SYTAREX.Application.Factories
{
    [Export]
    public class ConditionThenFactory
    {
        public ConditionThen CreateConditionThen()
        {
            var conditionThen = new ConditionThen();
            SetDefault(conditionThen);
            return conditionThen;
        }

        /// <summary>
        /// Only Value is reset; every other field keeps what the constructor or the caller set.
        /// </summary>
        public void SetDefault(ConditionThen conditionThen)
        {
            conditionThen.Value = 0;
        }

        public ConditionThen CreateConditionThen(ValidationConditionThens validationList)
        {
            var conditionThen = new ConditionThen();
            SetDefault(conditionThen, validationList);
            return conditionThen;
        }

        public void SetDefault(ConditionThen conditionThen, ValidationConditionThens validationList)
        {
            SetDefault(conditionThen);
        }
    }
}
