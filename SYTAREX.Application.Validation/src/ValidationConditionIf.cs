/*
 * Validates the "if" parts of a condition. ValidationConditionIfs lets callers add or remove a
 * ConditionIf and then re-runs CheckModules on the updated collection. ValidationConditionIf
 * records empty-value errors based on the part's Type. Error keys are the ValidationProperty names
 * plus the literal "Sign", and GetSpecificPropertyName turns the enum names into display labels.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using SYTAREX.Domain;
using SYTAREX.Common;
using SYTAREX.Resources;
using SYTAREX.Service.Interfaces.DataEntities;

namespace SYTAREX.Application.Validation
{
    public class ValidationConditionIfs : ValidationListBase<ValidationConditionIf>
    {
        #region Constructors
        public ValidationConditionIfs(System.ComponentModel.Composition.Hosting.CompositionContainer container, ObservableCollection<Domain.ConditionIf> conditionIfsList) : base(container, conditionIfsList) { }
        #endregion //Constructors

        #region Methods
        public async Task AddModel(ConditionIf conditionIf)
        {
            // The collection is changed before CheckModules is awaited, so the recheck sees the
            // new membership.
            modelList.Add(conditionIf);
            await CheckModules();
        }
        public async Task RemoveModel(ConditionIf conditionIf)
        {
            // ObservableCollection.Remove returns false and changes nothing when the item is
            // absent; CheckModules still runs.
            modelList.Remove(conditionIf);
            await CheckModules();
        }
        #endregion //Methods
    }
    public class ValidationConditionIf : ValidationBase
    {
        /// <summary>
        /// Member names double as error keys given to SetErrorValidation and parsed back in
        /// GetSpecificPropertyName.
        /// </summary>
        public enum ValidationProperty
        {
            EntityId,
            Type
        };

        public override async Task CheckValidity()
        {
            var conditionIf = Model as Domain.ConditionIf;
            // EntityId cannot be empty if the if type is different than Time.
            if (conditionIf.Type != (byte)Domain.ConditionIf.Types.Time && conditionIf.EntityId == 0)
            {
                // Example: a Time part with EntityId 0 passes this check, while an
                // AnalogInputValue part with EntityId 0 gets an EntityId error.
                SetErrorValidation(ValidationProperty.EntityId.ToString(), Resources.SytarexDictionary.Messages_ErrorEmptyValue);
            }
            // Type cannot be empty.
            if (conditionIf.Type == 0)
            {
                SetErrorValidation(ValidationProperty.Type.ToString(), Resources.SytarexDictionary.Messages_ErrorEmptyValue);
            }
            // Sign cannot be empty if the if type compares a value (analog, meter flow, sensor,
            // virtual AI or analog calculated value).
            if (conditionIf.Type == (byte)Domain.ConditionIf.Types.AnalogOutputValue ||
                conditionIf.Type == (byte)Domain.ConditionIf.Types.AnalogInputValue ||
                conditionIf.Type == (byte)Domain.ConditionIf.Types.MeterFlow ||
                conditionIf.Type == (byte)Domain.ConditionIf.Types.SensorValue ||
                conditionIf.Type == (byte)Domain.ConditionIf.Types.VirtualMeterFlow ||
                conditionIf.Type == (byte)Domain.ConditionIf.Types.VirtualAIValue  ||
                conditionIf.Type == (byte)Domain.ConditionIf.Types.CalcValueAnalog
                )
            {
                // A Sign of 0 counts as unset; for types outside the list any Sign, including 0,
                // is accepted.
                if (conditionIf.Sign == 0)
                {
                    // "Sign" is not a ValidationProperty member, so GetSpecificPropertyName
                    // returns an empty label for it.
                    SetErrorValidation("Sign", Resources.SytarexDictionary.Messages_ErrorEmptyValue);
                }
            }
        }

        public override void SetPropertiesToMonitor()
        {
            return;
        }

        protected override string GetSpecificPropertyName(string property)
        {
            ValidationProperty enProperty;
            string propertyName;


            // Names outside ValidationProperty give an empty string instead of throwing.
            if (!Enum.TryParse(property, out enProperty))
            {
                return string.Empty;
            }

            switch (enProperty)
            {
                case ValidationProperty.EntityId:
                    propertyName = Resources.SytarexDictionary.ConditionProgramDef_EntityId;
                    break;
                case ValidationProperty.Type:
                    propertyName = Resources.SytarexDictionary.ConditionProgramDef_IfType;
                    break;
                default:
                    propertyName = string.Empty;
                    break;
            }

            return propertyName;
        }
    }
}
