/*
 * Registers Address and Name as list-checked keys for PIU records and reads those values from a
 * PIU model. It also loads every stored PIU's name and address from PiuSAL into dictionaries keyed
 * by row id, which the base class uses for uniqueness checks.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces;

namespace SYTAREX.Application.Validation
{
    public class ValidationFUPIUs : ValidationListBase<ValidationFUPIU>
    {
        public ValidationFUPIUs(ObservableCollection<PIU> piuList) : base(piuList)
        {
        }

        public override void GetListValidations()
        {
            AddListValidation<int>("Address", new[] {"Address"});
            AddListValidation<string>("Name", new[] {"Name"});
        }

        public override object GetValidationValueFromModel(IValidatedModel model, IListValidation listValidation, string listKey)
        {
            PIU lookup = model as PIU;

            switch (listKey)
            {
                case "Address":
                    return lookup.Address;

                case "Name":
                    // A null name is returned as an empty string, while the stored names loaded
                    // below are upper-cased and trimmed.
                    return lookup.Name ?? string.Empty;

                default:
                    throw new ArgumentOutOfRangeException(nameof(listKey));
            }
        }

        public override async Task SetListValidationData()
        {
            List<NameAddrValidationList> readOnlyData = await new PiuSAL().GetValidationList();
            Dictionary<int, object> addressList = new Dictionary<int, object>();
            Dictionary<int, object> nameList = new Dictionary<int, object>();

            foreach (NameAddrValidationList data in readOnlyData)
            {
                // Each row feeds both dictionaries under the same Id, so ids must be distinct or
                // Dictionary.Add throws.
                nameList.Add(data.Id, data.Name.ToUpper().Trim());
                addressList.Add(data.Id, data.Address);
            }

            SetListValidationData("Name", nameList);
            SetListValidationData("Address", addressList);
        }
    }
}
