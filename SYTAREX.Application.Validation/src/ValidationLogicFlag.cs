/*
 * Validates LogicFlag models and the list they belong to. ValidationLogicFlag first asks its
 * owning ValidationLogicFlags for a support version, which a caller supplies by handling an event.
 * Below version 3 it checks up to three chained conditions; at version 3 or above it checks only a
 * flag that marks the expression as not valid. Name, access id, stability-time limits and location
 * are checked in every case. No check returns early, so one call can record several errors. The
 * list class supplies Name and AccessId uniqueness data loaded from the service.
 */
namespace SYTAREX.Application.Validation
{
    using SYTAREX.Application;
    using SYTAREX.Application.IODef;
    using SYTAREX.Common;
    using SYTAREX.Domain;
    using SYTAREX.Resources;
    using SYTAREX.Service.Interfaces.DataEntities;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition.Hosting;
    using System.Collections.ObjectModel;
    using System.Threading.Tasks;

    public class ValidationLogicFlag : ValidationBase
    {
        #region public enums

        /// <summary>
        /// These enum names serve as the error keys passed to SetErrorValidation.
        /// GetSpecificPropertyName maps them back to display labels, but Expression has no label
        /// there.
        /// </summary>
        public enum ValidationProperty
        {
            OnStabilityTime,
            OffStabilityTime,
            Condition1Type,
            Condition2Type,
            Condition3Type,
            Condition1Element,
            Condition1Value,
            Condition2Element,
            Condition2Value,
            Condition3Element,
            Condition3Value,
            Expression,
        }
        #endregion

        public override async Task CheckValidity()
        {
            var flag = Model as LogicFlag;
            // ValidationList is null or of another type when this validator is not owned by a
            // ValidationLogicFlags. The support version then stays 0, which selects the condition
            // checks below.
            var logicflags = ValidationList as ValidationLogicFlags;
            int supportVersion = 0;
            if (logicflags != null)
            {
                supportVersion = logicflags.GetSupportVersion(flag);
            }

            // If Id = 0, check name validity and format
            await CheckName(flag.Name, true);
            await CheckAccessID(flag.AccessId);

            // Only the upper limit is tested here. The message shows the allowed range from 0 to
            // 64800, with both ends formatted as durations.
            if (flag.OnStabilityTime > 64800)
            {
                SetErrorValidation(ValidationProperty.OnStabilityTime.ToString(), string.Format(SytarexDictionary.Messages_ErrorRange, Common.Utilities.GetFormattedTimeDuration(0), Common.Utilities.GetFormattedTimeDuration(64800)));
            }

            if (flag.OffStabilityTime > 64800)
            {
                SetErrorValidation(ValidationProperty.OffStabilityTime.ToString(), string.Format(SytarexDictionary.Messages_ErrorRange, Common.Utilities.GetFormattedTimeDuration(0), Common.Utilities.GetFormattedTimeDuration(64800)));
            }
            // Versions below 3, including the default 0, validate the fixed condition slots.
            // Version 3 and above look only at NotValidExpression.
            if (supportVersion < 3)
            {
                // A missing or zero type on condition 1 is an error and ends the chain, so
                // conditions 2 and 3 are not examined.
                if (!flag.Condition1Type.HasValue || flag.Condition1Type.Value == 0)
                {
                    SetErrorValidation(ValidationProperty.Condition1Type.ToString(), SytarexDictionary.Messages_ErrorEmptyValue);
                }
                else
                {
                    CheckCondition(1, (LogicFlagElementType)flag.Condition1Type.Value,
                      flag.Condition1Element, flag.Condition1Relation, flag.Condition1StateValue, flag.Condition1Value);

                    // A positive operand links to the next condition. For example, Condition1Type
                    // 2 with Condition1Operand 0 skips conditions 2 and 3 even if they hold data.
                    // With Condition1Operand 1, condition 2 must have a type.
                    if (flag.Condition1Operand > 0)
                    {
                        if (!flag.Condition2Type.HasValue || flag.Condition2Type.Value == 0)
                        {
                            SetErrorValidation(ValidationProperty.Condition2Type.ToString(), SytarexDictionary.Messages_ErrorEmptyValue);
                        }
                        else
                        {
                            CheckCondition(2, (LogicFlagElementType)flag.Condition2Type.Value, flag.Condition2Element,
                              flag.Condition2Relation, flag.Condition2StateValue, flag.Condition2Value);

                          
                            // Condition 3 is reached only when condition 2 has a type and
                            // Condition2Operand is positive.
                            if (flag.Condition2Operand > 0)
                            {
                                if (!flag.Condition3Type.HasValue || flag.Condition3Type.Value == 0)
                                {
                                    SetErrorValidation(ValidationProperty.Condition3Type.ToString(), SytarexDictionary.Messages_ErrorEmptyValue);
                                }
                                else
                                {
                                    CheckCondition(3, (LogicFlagElementType)flag.Condition3Type.Value, flag.Condition3Element,
                                    flag.Condition3Relation, flag.Condition3StateValue, flag.Condition3Value);
                                }
                            }
                        }  
                    }
                }
            }
            else
            {
                if (flag.NotValidExpression)
                {
                    SetErrorValidation(ValidationProperty.Expression.ToString(), string.Format(SytarexDictionary.Messages_ErrorInvalidString));
                }
            }
            
            // Location data is checked whatever the support version.
            ValidateGISData(flag.Latitude, flag.Longitude, flag.Zoom);
        }

        /// <summary>
        /// Checks one condition slot, numbered 1 to 3. The element must be set, and for some
        /// element types a value must also be given.
        /// </summary>
        private void CheckCondition(int conditionNumber, LogicFlagElementType elementType, int? element, int? relation, int?  valueStatus, double? value)
        {
            string propName2 = string.Empty;
            // A null element counts as 0 and is reported as empty under the element key for that
            // condition number.
            if ((element ?? 0) == 0)
            {
                switch (conditionNumber)
                {
                    case 1: propName2 = ValidationProperty.Condition1Element.ToString(); break;
                    case 2: propName2 = ValidationProperty.Condition2Element.ToString(); break;
                    case 3: propName2 = ValidationProperty.Condition3Element.ToString(); break;
                }
                SetErrorValidation(string.Format(propName2, conditionNumber), SytarexDictionary.Messages_ErrorEmptyValue);

            }

            // The value key is chosen even when the element was missing. A condition can therefore
            // get both an element error and a value error.
            propName2 = string.Empty;
            switch (conditionNumber)
            {
                case 1: propName2 = ValidationProperty.Condition1Value.ToString(); break;
                case 2: propName2 = ValidationProperty.Condition2Value.ToString(); break;
                case 3: propName2 = ValidationProperty.Condition3Value.ToString(); break;
            }

            // Only VirtualMeter, VirtualAI, InternalAO and AnalogInput need a value; the other
            // listed types, and any type not listed, pass without a value check. For example,
            // AnalogInput with a null value adds an empty-value error, while Module with a null
            // value adds none.
            switch (elementType)
            {
                case LogicFlagElementType.Virtual:
                case LogicFlagElementType.Module:
                    break;

                case LogicFlagElementType.VirtualField:
                case LogicFlagElementType.VirtualTemp:
                case LogicFlagElementType.VirtualCH:
                    break;

                case LogicFlagElementType.VirtualMeter:
                case LogicFlagElementType.VirtualAI:
                case LogicFlagElementType.InternalAO:
                case LogicFlagElementType.AnalogInput:
                    if (!value.HasValue)
                    {
                        SetErrorValidation(string.Format(propName2, conditionNumber), SytarexDictionary.Messages_ErrorEmptyValue);
                    }
                    break;

            }

        }

        /// <summary>
        /// Turns an error key back into its display label. Expression and strings that do not parse
        /// as a ValidationProperty give an empty string.
        /// </summary>
        protected override string GetSpecificPropertyName(string property)
        {
            ValidationProperty prop;
            if (Enum.TryParse(property, out prop))
            {
                switch (prop)
                {
                    case ValidationProperty.Condition1Element:
                        return SytarexDictionary.LogicFlagDef_Condition1Element;

                    case ValidationProperty.Condition2Element:
                        return SytarexDictionary.LogicFlagDef_Condition2Element;

                    case ValidationProperty.Condition3Element:
                        return SytarexDictionary.LogicFlagDef_Condition3Element;

                    case ValidationProperty.Condition1Value:
                        return SytarexDictionary.LogicFlagDef_Condition1Value;

                    case ValidationProperty.Condition2Value:
                        return SytarexDictionary.LogicFlagDef_Condition2Value;

                    case ValidationProperty.Condition3Value:
                        return SytarexDictionary.LogicFlagDef_Condition3Value;

                    case ValidationProperty.Condition1Type:
                        return SytarexDictionary.LogicFlagDef_Condition1Type;

                    case ValidationProperty.Condition2Type:
                        return SytarexDictionary.LogicFlagDef_Condition2Type;

                    case ValidationProperty.Condition3Type:
                        return SytarexDictionary.LogicFlagDef_Condition3Type;

                    case ValidationProperty.OnStabilityTime:
                        return SytarexDictionary.IODef_LogicFlag_OnStabilityTime;

                    case ValidationProperty.OffStabilityTime:
                        return SytarexDictionary.IODef_LogicFlag_OffStabilityTime;
                }
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Supplies the list-wide data for LogicFlag validation: the Name and AccessId uniqueness sets,
    /// and the support version looked up for each flag.
    /// </summary>
    public class ValidationLogicFlags : ValidationListBase<ValidationLogicFlag>
    {
        #region public constructors

        public ValidationLogicFlags(ObservableCollection<LogicFlag> LogicFlags)
            : base(LogicFlags)
        {
        }

        #endregion

        #region Model and DB Data

        /// <summary>
        /// Carries one flag to the event subscribers and brings back the version they set.
        /// Subscribers can only read LogicFlag but can write SupportVersion.
        /// </summary>
        public class GetSupportVersionEventArgs : EventArgs
        {
            public LogicFlag LogicFlag { get; private set; }
            public int SupportVersion { get; set; }

            public GetSupportVersionEventArgs(LogicFlag lf)
            {
                this.LogicFlag = lf;
            }
        }

        public event EventHandler<GetSupportVersionEventArgs> GetSupportVersionEventHandler;

        /// <summary>
        /// Raises the event synchronously and reads SupportVersion afterwards. With no subscriber,
        /// or one that leaves the value alone, the result is 0. With several subscribers, each runs
        /// in turn on the same arguments, so the last one to set the value wins.
        /// </summary>
        public int GetSupportVersion(LogicFlag lf)
        {
            // The delegate is copied to a local first. A subscriber removed between the null check
            // and the call then cannot cause a NullReferenceException.
            var handler = this.GetSupportVersionEventHandler;
            if (handler != null)
            {
                var e = new GetSupportVersionEventArgs(lf);
                handler(this, e);
                return e.SupportVersion;
            }

            return 0;
        }

        /// <summary>
        /// Method to set the different list validations this class will manage
        /// </summary>
        public override void GetListValidations()
        {
            AddListValidation<string>("Name", "Name");
            AddListValidation<int>("AccessId", "AccessId");
        }

        /// <summary>
        /// Gets the value in the DB Model for the corresponding list validation type and key value
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public override object GetValidationValueFromModel(IValidatedModel model, IListValidation listValidation, string listKey)
        {
            var vm = model as LogicFlag;

            switch (listKey)
            {
                case "Name":
                    // Upper-casing, with null treated as empty, matches the upper-cased names
                    // loaded in SetListValidationData.
                    return (vm.Name ?? string.Empty).ToUpper();

                case "AccessId":
                    return vm.AccessId;
            }

            // Only Name and AccessId are registered, so any other key throws here.
            throw new ArgumentOutOfRangeException("listKey");
        }

        /// <summary>
        /// Set the validation needed data to be compared against
        /// </summary>
        /// <returns></returns>
        public override async Task SetListValidationData()
        {
            var service = new LogicFlagSAL();
            List<NameAccessValidationList> validationsList = await service.GetValidationList();

            // Both maps are keyed by record Id. A repeated Id makes Dictionary.Add throw, and a
            // null Name throws on ToUpper.
            var namesList = new Dictionary<int, object>();
            var accessIDList = new Dictionary<int, object>();
            foreach (var item in validationsList)
            {
                namesList.Add(item.Id, item.Name.ToUpper().Trim());
                if (item.AccessId > 0)
                {
                    // Access ids of zero or below are not recorded, so they never conflict with a
                    // model's access id.
                    accessIDList.Add(item.Id, item.AccessId);
                }
            }

            SetListValidationData("Name", namesList);
            SetListValidationData("AccessId", accessIDList);
        }

        #endregion
    }
}
