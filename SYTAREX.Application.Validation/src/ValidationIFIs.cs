/*
 * Collection-level uniqueness data for IFI items: names and communication endpoints. Endpoint
 * values join the transport ("Serial" or "IP") with CommPort, so the same port under serial and
 * under IP is not a duplicate; for example, port 5 gives "Serial5" or "IP5". SetListValidationData
 * loads the stored values from IFI_SAL, keyed by record ID.
 */
using SYTAREX.Domain;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace SYTAREX.Application.Validation
{
    public class ValidationIFIs : ValidationListBase<ValidationIFI>
    {
        public ValidationIFIs(ObservableCollection<IFI> ifiList) : base(ifiList) { }

        public override void GetListValidations()
        {
            // Changing either the serial/IP choice or CommPort re-runs the endpoint uniqueness check.
            base.AddListValidation<string>(nameof(IFI.CommPort), new string[] { nameof(IFI.SerialCommActive), nameof(IFI.CommPort) });
            base.AddListValidation<string>(nameof(IFI.Name), new string[] { nameof(IFI.Name) });
        }

        public override object GetValidationValueFromModel(IValidatedModel model, IListValidation listValidation, string listKey)
        {
            var ifi = (IFI)model;

            switch (listKey)
            {
                case nameof(IFI.CommPort):
                    return (ifi.SerialCommActive ? "Serial" : "IP") + ifi.CommPort;
                case nameof(IFI.Name):
                    return ifi.Name;
                default:
                    // Any key not registered in GetListValidations throws.
                    throw new ArgumentOutOfRangeException(nameof(listKey));
            }
        }

        public override async Task SetListValidationData()
        {
            var validationList = await new IFI_SAL().GetValidationList();
            var nameValidationList = new Dictionary<int, object>();
            var commPortValidationList = new Dictionary<int, object>();
            foreach (var validationItem in validationList)
            {
                // Stored names are upper-cased and trimmed. Dictionary.Add throws if the same Id
                // arrives twice.
                nameValidationList.Add(validationItem.Id, validationItem.Name.ToUpper().Trim());
                // Built with the same expression as the model-side endpoint value, so stored and
                // edited endpoints compare directly.
                commPortValidationList.Add(validationItem.Id, (validationItem.SerialCommActive ? "Serial" : "IP") + validationItem.CommPort);
            }

            SetListValidationData(nameof(IFI.Name), nameValidationList);
            SetListValidationData(nameof(IFI.CommPort), commPortValidationList);
        }
    }
}
