/*
 * Checks a collection of SrcDec modules for duplicate addresses and names. GetListValidations
 * registers Address as uint and Name as string. SetListValidationData loads stored modules through
 * SrcDecSAL into Id-keyed dictionaries, one per key. GetValidationValueFromModel returns the
 * in-memory module's value for the key being compared.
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
    public class ValidationSrcDecs : ValidationListBase<ValidationSrcDec>
    {
        #region ValidationListBase
        public ValidationSrcDecs(ObservableCollection<SYTAREX.Domain.SrcDec> srcDecList)
            : base(srcDecList) { }
        public override void GetListValidations()
        {
            AddListValidation<uint>("Address", "Address");
            AddListValidation<string>("Name", "Name");
        }
        public override object GetValidationValueFromModel(IValidatedModel model, IListValidation listValidation, string listKey)
        {
            var srcDec = model as SYTAREX.Domain.SrcDec;
            switch (listKey)
            {
                case "Address":
                    {
                        // The cast to uint gives the local value the same type as the registered
                        // key and the stored addresses, so equal addresses compare equal.
                        return (uint)srcDec.Address;
                    }
                case "Name":
                    {
                        // A null name becomes an empty string.
                        return srcDec.Name ?? string.Empty;
                    }
                default:
                    throw new ArgumentOutOfRangeException("listKey");
            }
        }
        public override async Task SetListValidationData()
        {
            var sal = new SrcDecSAL();
            var data = await sal.GetValidationList();
            var names = new Dictionary<int, object>();
            var addresses = new Dictionary<int, object>();
            foreach (var item in data)
            {
                // Both dictionaries are keyed by module Id, and Add throws if an Id repeats.
                names.Add(item.Id, item.Name.ToUpper().Trim());
                // Stored addresses get the same uint cast as the local value above.
                addresses.Add(item.Id, (uint)item.Address);
            }
            SetListValidationData("Name", names);
            SetListValidationData("Address", addresses);
        }
        #endregion ValidationListBase
    }
}
