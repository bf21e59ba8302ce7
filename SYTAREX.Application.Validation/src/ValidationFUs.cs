/*
 * Supplies list-wide data for the field unit uniqueness checks on Address, Name and AccessId.
 * SetListValidationData loads the stored units and the slave records, then fills one dictionary
 * per key, indexed by id. GetValidationValueFromModel reads the same three values off an edited
 * FieldUnit so they can be compared with those dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;

namespace SYTAREX.Application.Validation
{
    /// <summary>
    /// List validation for FUs
    /// </summary>
    public class ValidationFUs : ValidationListBase<ValidationFU>
    {
        public ValidationFUs(ObservableCollection<FieldUnit> fuList)
            : base(fuList)
        { }
     
        public override void GetListValidations()
        {
            AddListValidation<int>("Address", new string[] { "Address" });
            AddListValidation<string>("Name", new string[] { "Name" });
            AddListValidation<int?>("AccessId", new string[] { "AccessId" });
        }

        public override object GetValidationValueFromModel(IValidatedModel model, IListValidation listValidation, string listKey)
        {
            var fu = model as FieldUnit;

            switch (listKey)
            {
                case "Address":
                    return fu.Address;
                case "Name":
                    return fu.Name;
                case "AccessId":
                    return fu.AccessId;
                default:
                    // Any key that was not registered in GetListValidations throws.
                    throw new ArgumentOutOfRangeException("listKey");
            }
        }

        public override async Task SetListValidationData()
        {
            //load the fus
            var fuData = await new FieldUnitSAL().GetValidationList();

            //dictionaries for data
            var addrValues = new Dictionary<int, object>();
            var nameValues = new Dictionary<int, object>();
            var accessValues = new Dictionary<int, object>();

            //load the slaves
            List<FUSlaveValidationList> slaveList = await new IRRInetMSlaveSAL().GetValidationList();

            //fill dates
            foreach (FieldUnitValidationList dl in fuData)
            {
                // Unit addresses are stored under their own ids. Below, each slave whose site id
                // is not zero adds that site id to the same dictionary under its id plus
                // 100000000. A slave with id 5 therefore lands at key 100000005, clear of unit ids
                // below that offset. This lets unit addresses be compared against linked slave
                // site ids too.
                addrValues.Add(dl.Id, dl.Address);
                // Names are upper-cased and trimmed before they are stored. Add throws on a
                // repeated id.
                nameValues.Add(dl.Id, dl.Name.ToUpper().Trim());
                accessValues.Add(dl.Id, dl.AccessId);
            }

            //fill directly linked slaves (SiteId != 0)
            foreach (FUSlaveValidationList slaveItem in slaveList)
                if (slaveItem.SiteID != 0)
                    addrValues.Add(slaveItem.Id + 100000000, slaveItem.SiteID);

            //assign the dictionaries
            SetListValidationData("Address", addrValues);
            // Each dictionary is assigned under the same key string that GetListValidations
            // registered.
            SetListValidationData("Name", nameValues);
            SetListValidationData("AccessId", accessValues);
        }
    }
}
