/*
 * Creates ConditionIf records with both dates at the current local time, both values at zero and
 * IfIndex 1. The overloads that take a validation list produce these same defaults and assign no
 * name.
 */
using SYTAREX.Domain;
using SYTAREX.Application.Validation;
using System.ComponentModel.Composition;
using System;

namespace SYTAREX.Application.Factories
{
    [Export]
    public class ConditionIfFactory
    {
        public ConditionIf CreateConditionIf()
        {
            var conditionIf = new ConditionIf();
            SetDefault(conditionIf);
            return conditionIf;
        }

        public void SetDefault(ConditionIf conditionIf)
        {
            // DateTime.Now is read twice, so the two dates can differ by a few ticks.
            conditionIf.DateValue = DateTime.Now;
            conditionIf.DateValue2 = DateTime.Now;
            conditionIf.Value = 0;
            conditionIf.Value2 = 0;
            // IfIndex starts at 1, not 0.
            conditionIf.IfIndex = 1;
        }

        public ConditionIf CreateConditionIf(ValidationConditionIfs validationList)
        {
            var conditionIf = new ConditionIf();
            SetDefault(conditionIf, validationList);
            return conditionIf;
        }

        public void SetDefault(ConditionIf conditionIf, ValidationConditionIfs validationList)
        {
            SetDefault(conditionIf);
        }
    }
}
