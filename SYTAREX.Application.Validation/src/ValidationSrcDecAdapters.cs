/*
 * Collects the stored adapter records and the edited collection so that names and addresses can be
 * checked for duplicates. GetListValidations registers the two keys, and
 * GetValidationValueFromModel gives one model's value for a key. SetListValidationData fills one
 * map per key from the service list, indexed by record Id.
 */
using SYTAREX.Domain;
using SYTAREX.Resources;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition.Hosting;
using System.Threading.Tasks;

namespace SYTAREX.Application.Validation
{
    /// <summary>
    /// List-level uniqueness of adapter addresses (int) and names.
    /// </summary>
    public class ValidationSrcDecAdapters : ValidationListBase<ValidationSrcDecAdapter>
    {
        #region ValidationListBase
        public ValidationSrcDecAdapters(ObservableCollection<SYTAREX.Domain.SrcDecAdapter> adapterList)
            : base(adapterList) { }
        public override void GetListValidations()
        {
            // These key strings must match the switch cases below and the keys filled in
            // SetListValidationData. A key with no case reaches the default and throws.
            AddListValidation<int>("Address", "Address");
            AddListValidation<string>("Name", "Name");
        }
        public override object GetValidationValueFromModel(IValidatedModel model, IListValidation listValidation, string listKey)
        {
            // The model must be a SrcDecAdapter; otherwise the cast gives null and member access
            // throws.
            var adapter = model as SYTAREX.Domain.SrcDecAdapter;
            switch (listKey)
            {
                case "Address":
                    {
                        // Address is boxed as int, matching the int values stored from the service
                        // list.
                        return adapter.Address;
                    }
                case "Name":
                    {
                        // Not normalized, unlike the stored upper-cased and trimmed names.
                        return adapter.Name ?? string.Empty;
                    }
                default:
                    throw new ArgumentOutOfRangeException("listKey");
            }
        }
        public override async Task SetListValidationData()
        {
            var sal = new SrcDecAdapterSAL();
            var data = await sal.GetValidationList();
            var names = new Dictionary<int, object>();
            var addresses = new Dictionary<int, object>();
            // Dictionary.Add throws on a repeated Id, and a null stored name throws at ToUpper.
            // For example, " Main " is stored as "MAIN".
            foreach (var item in data)
            {
                names.Add(item.Id, item.Name.ToUpper().Trim());
                // Every record's address is stored, 0 included.
                addresses.Add(item.Id, item.Address);
            }
            SetListValidationData("Name", names);
            SetListValidationData("Address", addresses);
        }
        #endregion ValidationListBase
    }
}
