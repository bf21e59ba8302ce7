/*
 * Holds the collection-wide data for validating DO valves: uniqueness lists for name, access ID
 * and I/O module/channel, plus settings read by each ValidationDOValve. GetListValidations
 * registers the three checks and the model properties that trigger them.
 * GetValidationValueFromModel builds a valve's comparison value for each check.
 * SetListValidationData loads the stored values from DOValveSAL in matching formats, keyed by
 * record ID. The module/channel key must be built the same way on both sides, or stored and edited
 * values cannot match.
 */
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace SYTAREX.Application.Validation
{
    public class ValidationDOValves : ValidationListBase<ValidationDOValve>
    {
        /// <summary>
        /// When true, ValidationDOValve skips all physical connection checks.
        /// </summary>
        public bool IgnoreCheckPhysicalConnection { get; set; }

        /// <summary>
        /// Source of modules for channel checks. When it is null, ValidationDOValve skips the
        /// module and range checks but still runs the uniqueness check.
        /// </summary>
        public ValidationIOChannels IOValidations { get; set; }

        public ValidationDOValves(CompositionContainer container, ObservableCollection<DOValve> doValveList) : base(container, doValveList) { }

        public override void GetListValidations()
        {
            base.AddListValidation<string>(nameof(DOValve.Name), new string[] { nameof(DOValve.Name) });
            base.AddListValidation<int>(nameof(DOValve.AccessId), new string[] { nameof(DOValve.AccessId) });
            // The channel uniqueness check reruns whenever the channel, the module or the
            // connection type changes.
            base.AddListValidation<string>(nameof(DOValve.IOModuleChannel), new string[] { nameof(DOValve.IOModuleChannel),
                nameof(DOValve.IOModuleId), nameof(DOValve.PhysicalConnectionType) });
        }

        public override object GetValidationValueFromModel(IValidatedModel model, IListValidation listValidation, string listKey)
        {
            var doValve = (DOValve)model;

            switch (listKey)
            {
                case nameof(DOValve.Name):
                    // Names compare upper-cased, with a null name treated as empty.
                    return (doValve.Name ?? string.Empty).ToUpper();
                case nameof(DOValve.AccessId):
                    return doValve.AccessId;
                case nameof(DOValve.IOModuleChannel):
                    // Modbus and FieldBusHart keys include the field unit, so the same module and
                    // channel under different field units do not clash. For example, field unit 7,
                    // module 3 and channel 12 give "<type>_7_3_12".
                    if (doValve.PhysicalConnectionType.GetValueOrDefault() == (int)IOPhysicalConnectionType.Modbus)//modbus
                    {
                        return $"{doValve.PhysicalConnectionType.GetValueOrDefault()}_{doValve.FieldUnitId}_{doValve.IOModuleId}_{doValve.IOModuleChannel}";
                    }
                    else if (doValve.PhysicalConnectionType.GetValueOrDefault() == (int)IOPhysicalConnectionType.FieldBusHart)
                    {
                        return $"{doValve.PhysicalConnectionType.GetValueOrDefault()}_{doValve.FieldUnitId}_{doValve.IOModuleId}_{doValve.IOModuleChannel}";
                    }
                    else
                    {
                        // Other types leave out the field unit; module 3 and channel 12 give
                        // "<type>_3_12".
                        return $"{doValve.PhysicalConnectionType.GetValueOrDefault()}_{doValve.IOModuleId}_{doValve.IOModuleChannel}";
                    }
                default:
                    // Any key not registered in GetListValidations throws.
                    throw new ArgumentOutOfRangeException(nameof(listKey));
            }
        }

        public override async Task SetListValidationData()
        {
            // The instance is kept because IOValidationList is read from it after the first await.
            var doValveSAL = new DOValveSAL();
            var validationList = await doValveSAL.GetValidationList();
            var nameValidationList = new Dictionary<int, object>();
            var accessIdValidationList = new Dictionary<int, object>();

            foreach (var validationItem in validationList)
            {
                // Stored names are upper-cased and trimmed. Dictionary.Add throws if the service
                // returns the same Id twice.
                nameValidationList.Add(validationItem.Id, validationItem.Name.ToUpper().Trim());

                var accessId = validationItem.AccessId;
                // Access IDs of 0 or less are left out, so unset IDs never count as duplicates.
                if (accessId > 0)
                    accessIdValidationList.Add(validationItem.Id, validationItem.AccessId);
            }

            SetListValidationData(nameof(DOValve.Name), nameValidationList);
            SetListValidationData(nameof(DOValve.AccessId), accessIdValidationList);

            var IOModuleChannelValidationList = new Dictionary<int, object>();
            // Stored keys use OwnerId in the field-unit position and the type cast to byte. This
            // follows the same layout as the model-side key in GetValidationValueFromModel.
            foreach (var validationItem in doValveSAL.IOValidationList)
            {
                if (validationItem.PhysicalConnectionType == IOPhysicalConnectionType.Modbus)//modbus
                {
                    IOModuleChannelValidationList.Add(validationItem.Id,
                        $"{(byte)validationItem.PhysicalConnectionType}_{validationItem.OwnerId}_{validationItem.ModuleId}_{validationItem.ChannelIndex}");
                }
                else if (validationItem.PhysicalConnectionType == IOPhysicalConnectionType.FieldBusHart)
                {
                    IOModuleChannelValidationList.Add(validationItem.Id,
                        $"{(byte)validationItem.PhysicalConnectionType}_{validationItem.OwnerId}_{validationItem.ModuleId}_{validationItem.ChannelIndex}");
                }
                else
                {
                    IOModuleChannelValidationList.Add(validationItem.Id,
                        $"{(byte)validationItem.PhysicalConnectionType}_{validationItem.ModuleId}_{validationItem.ChannelIndex}");
                }
            }

            SetListValidationData(nameof(DOValve.IOModuleChannel), IOModuleChannelValidationList);
        }
    }
}
