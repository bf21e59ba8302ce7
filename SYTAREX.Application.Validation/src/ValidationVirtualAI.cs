/*
 * Validates VirtualAI models and supplies list data for them. ValidationVirtualAI checks name and
 * access id through the base class. It then checks the unit, three min/max ranges, the cross-range
 * data logger rules, decimal places, sample delay, an optional data logger and location. Each
 * failure is recorded without stopping the remaining checks. ValidationVirtualAIs registers Name
 * and AccessId uniqueness checks, loads existing entries from the service, and reads the matching
 * keys from a model.
 */
namespace SYTAREX.Application.Validation
    {
        using SYTAREX.Resources;
        using SYTAREX.Service.Interfaces.DataEntities;
        using System;
        using System.Collections.Generic;
        using System.ComponentModel.Composition.Hosting;
        using System.Collections.ObjectModel;
        using Domain;
        using SYTAREX.Common;
        using System.Threading.Tasks;
        using SYTAREX.Application.Validation.IODef;

        public class ValidationVirtualAI : ValidationBase
        {
            #region public enums

            public enum ValidationProperty
            {
                Unit,
                FieldUnitRange,
                ScaledRange,
                NormalRange,
                ValidRange,
                DecimalPlaces,
                SamplesDelay,
                DataLogger,
            }
            #endregion

            public override async Task CheckValidity()
            {
                // If Id = 0, check name validity and format
                var virtualAI = Model as VirtualAI;

               // Model must be a VirtualAI, or the cast gives null and this line throws. IOSample
               // must also be set for the range checks below to run.
               await CheckName(virtualAI.Name, true);
               await CheckAccessID(virtualAI.AccessId);


                // Check unit
                if (virtualAI.Unit == null)
                {
                    SetErrorValidation(ValidationProperty.Unit.ToString(), SytarexDictionary.Messages_ErrorEmptyValue);
                }

                // Check field and scale unit ranges
                if (virtualAI.IOSample.ScaledMinimumRange >= virtualAI.IOSample.ScaledMaximumRange)
                {
                    // Equal bounds are rejected too. A scaled minimum of 10 with a maximum of 10
                    // gives this error, and so does 20 with 10.
                    SetErrorValidation(ValidationProperty.ScaledRange.ToString(), SytarexDictionary.Messages_ErrorMinMaxRange);
                }

                // Check field and normal ranges
                if (virtualAI.IOSample.NormalMinimumRange >= virtualAI.IOSample.NormalMaximumRange)
                {
                    SetErrorValidation(ValidationProperty.NormalRange.ToString(), SytarexDictionary.Messages_ErrorMinMaxRange);
                }

                // Check field and valid ranges
                if (virtualAI.IOSample.ValidMinimumRange >= virtualAI.IOSample.ValidMaximumRange)
                {
                    SetErrorValidation(ValidationProperty.ValidRange.ToString(), SytarexDictionary.Messages_ErrorMinMaxRange);
                }

                // Receives all three ranges together. It is called even when one of them already
                // failed above.
                CheckDataLoggerRanges(
                    virtualAI.IOSample.NormalMinimumRange, virtualAI.IOSample.NormalMaximumRange,
                    virtualAI.IOSample.ValidMinimumRange, virtualAI.IOSample.ValidMaximumRange,
                    virtualAI.IOSample.ScaledMinimumRange, virtualAI.IOSample.ScaledMaximumRange);

                // Decimal Places        
                if (virtualAI.IOSample.DecimalPlaces < 0 || virtualAI.IOSample.DecimalPlaces > 15)
                {
                    // Both bounds are inclusive: 0 and 15 pass, while -1 and 16 fail.
                    SetErrorValidation(ValidationProperty.DecimalPlaces.ToString(), string.Format(SytarexDictionary.Messages_ErrorRange, 0, 15));
                }

                // The allowed delay is 1 to 600 inclusive, so 0 fails. The message shows both
                // bounds formatted as durations.
                if (virtualAI.SamplesDelay < 1 || virtualAI.SamplesDelay > 600)
                {
                    SetErrorValidation(ValidationProperty.SamplesDelay.ToString(), string.Format(SytarexDictionary.Messages_ErrorRange, Utilities.GetFormattedTimeDuration(1), Utilities.GetFormattedTimeDuration(600)));
                }

                if (virtualAI.DataLogger != null)
                {
                    Dictionary<string, string> sampleErrors;
                    // A missing unit is passed as 0, so the data logger is still validated after a
                    // Unit error above.
                    bool validateDataLogger = ValidationDatalogger.Validate(virtualAI.DataLogger, virtualAI.IOSample,
                      virtualAI.Unit ?? 0, out sampleErrors);
                    if (!validateDataLogger)
                    {
                        // Each returned error is recorded twice: once under the general DataLogger
                        // key, and once under a key built from the logger field name, so K becomes
                        // DataLogger_K.
                        foreach (var element in sampleErrors.Keys)
                        {
                            var msg = sampleErrors[element];
                            SetErrorValidation(ValidationProperty.DataLogger.ToString(), msg);
                            SetErrorValidation("DataLogger_" + element, msg);
                        }
                    }
                }
                ValidateGISData(virtualAI.Latitude, virtualAI.Longitude,virtualAI.Zoom);
            }

            /// <summary>
            /// Registers VirtualAIAddSubtractAIs by name with the base class's monitoring.
            /// </summary>
            public override void SetPropertiesToMonitor()
            {
                RegisterPropertiesToMonitor("VirtualAIAddSubtractAIs");
            }

        
        /// <summary>
        /// Maps error keys to display labels. DataLogger, the DataLogger_ keys and unparsable
        /// strings give an empty string.
        /// </summary>
        protected override string GetSpecificPropertyName(string property)
            {
                ValidationProperty prop;
                if (Enum.TryParse(property, out prop))
                {
                    switch (prop)
                    {
                        case ValidationProperty.Unit:
                            return SytarexDictionary.Unit;

                        case ValidationProperty.FieldUnitRange:
                            return SytarexDictionary.FieldUnitRange;

                        case ValidationProperty.ScaledRange:
                            return SytarexDictionary.ScaleRange;

                        case ValidationProperty.NormalRange:
                            return SytarexDictionary.NormalRange;

                        case ValidationProperty.ValidRange:
                            return SytarexDictionary.ValidRange;

                        case ValidationProperty.DecimalPlaces:
                            return SytarexDictionary.DecimalPlaces;

                        case ValidationProperty.SamplesDelay:
                            return SytarexDictionary.IODef_VirtualAI_SampleDelay;
                    }
                }
                return string.Empty;
            }
        }

    /// <summary>
    /// Handles the list side of VirtualAI validation. Unlike the flag lists, its constructor also
    /// takes a composition container and hands it to the base class.
    /// </summary>
    public class ValidationVirtualAIs : ValidationListBase<ValidationVirtualAI>
    {
        #region public constructors

        public ValidationVirtualAIs(CompositionContainer container, ObservableCollection<VirtualAI> VirtualMeters)
            : base(container, VirtualMeters)
        {
        }

        #endregion

        #region Model and DB Data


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
            var vm = model as VirtualAI;

            switch (listKey)
            {
                case "Name":
                    // Upper-casing, with null treated as empty, matches the upper-cased names
                    // stored in SetListValidationData.
                    return (vm.Name ?? string.Empty).ToUpper();

                case "AccessId":
                    return vm.AccessId;
            }

            // Throws for any key other than Name and AccessId.
            throw new ArgumentOutOfRangeException("listKey");
        }

        /// <summary>
        /// Set the validation needed data to be compared against
        /// </summary>
        /// <returns></returns>
        public override async Task SetListValidationData()
        {
            var service = new VirtualAI_SAL();
            List<NameAccessValidationList> validationsList = await service.GetValidationList();

            // Both maps are keyed by record Id, so Dictionary.Add throws on a repeated Id. For
            // example, a stored name " Tank 1 " becomes "TANK 1".
            var namesList = new Dictionary<int, object>();
            var accessIDList = new Dictionary<int, object>();
            foreach (var item in validationsList)
            {
                namesList.Add(item.Id, item.Name.ToUpper().Trim());
                // Zero or negative access ids are not stored, so they never count as used.
                if (item.AccessId > 0)
                {
                    accessIDList.Add(item.Id, item.AccessId);
                }
            }

            SetListValidationData("Name", namesList);
            SetListValidationData("AccessId", accessIDList);
        }

        #endregion
    }
}
