/*
 * Supplies the list-level data for ValidationFUImpact. It registers Address and Name as checked
 * keys, reads those values from an Impact model, and loads the stored impacts' names and addresses
 * into per-key dictionaries keyed by row id. It also carries FieldUnitsDic, which
 * ValidationFUImpact reads to find the owning field unit's OwnerId.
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
    public class ValidationFUImpacts : ValidationListBase<ValidationFUImpact>
    {
        public Dictionary<int, LookupData> FieldUnitsDic;

        public ValidationFUImpacts(ObservableCollection<Impact> impacts, Dictionary<int, LookupData> fieldUnitsDic) : base(impacts)
        {
            FieldUnitsDic = fieldUnitsDic;
        }

        public override void GetListValidations()
        {
            // The generic type matches what GetValidationValueFromModel returns for each key: an
            // int for Address and a string for Name.
            AddListValidation<int>("Address", new[] { "Address" });
            AddListValidation<string>("Name", new[] { "Name" });
        }

        public override object GetValidationValueFromModel(IValidatedModel model, IListValidation listValidation, string listKey)
        {
            Impact impact = model as Impact;

            switch (listKey)
            {
                case "Address":
                    return impact.Address;

                case "Name":
                    // A null name is returned as an empty string so the comparison never receives
                    // null.
                    return impact.Name ?? string.Empty;

                default:
                    throw new ArgumentOutOfRangeException(nameof(listKey));
            }
        }

        private async void addressValidation_NeedData(object sender, NeedDataEventArgs<int> e)
        {
            List<NameAddrValidationList> readOnlyData = await new ImpactSAL().GetValidationList();

            foreach (NameAddrValidationList data in readOnlyData)
            {
                e.Entities.Add(data.Id, data.Address);
            }
        }

        public override async Task SetListValidationData()
        {
            List<NameAddrValidationList> readOnlyData = await new ImpactSAL().GetValidationList();
            Dictionary<int, object> addressList = new Dictionary<int, object>();
            Dictionary<int, object> nameList = new Dictionary<int, object>();

            foreach (NameAddrValidationList data in readOnlyData)
            {
                // Names are stored upper-cased and trimmed, so " Pump 1 " is held as "PUMP 1";
                // each row feeds both dictionaries under its Id, and Dictionary.Add throws if an
                // Id repeats.
                nameList.Add(data.Id, data.Name.ToUpper().Trim());
                addressList.Add(data.Id, data.Address);
            }

            SetListValidationData("Name", nameList);
            SetListValidationData("Address", addressList);
        }
    }
}
