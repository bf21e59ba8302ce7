/*
 * Supplies list-wide data for operational domain name and access id uniqueness. Two keys are
 * registered. SetListValidationData loads the stored domains into one dictionary per key, indexed
 * by id. GetValidationValueFromModel reads the same two values off an edited OperationalDomain so
 * they can be compared with those dictionaries.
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
    /// List validation for Operational Domains
    /// </summary>
    public class ValidationOperationalDomains : ValidationListBase<ValidationOperationalDomain>
    {
        public ValidationOperationalDomains(ObservableCollection<OperationalDomain> operationalDomainsList)
            : base(operationalDomainsList)
        { }
     
        public override void GetListValidations()
        {
            AddListValidation<string>("Name", new string[] { "Name" });
            AddListValidation<int>("AccessId", new string[] { "AccessId" });
        }

        public override object GetValidationValueFromModel(IValidatedModel model, IListValidation listValidation, string listKey)
        {
            var od = model as OperationalDomain;

            switch (listKey)
            {
                case "Name":
                    return od.Name;
                case "AccessId":
                    return od.AccessId;
                default:
                    // Any key that was not registered in GetListValidations throws.
                    throw new ArgumentOutOfRangeException("listKey");
            }
        }

        public override async Task SetListValidationData()
        {
            //load the data
            var dataList = await new OperationalDomainSAL().GetValidationList();

            //dictionaries for data
            var nameValues = new Dictionary<int, object>();
            var accessValues = new Dictionary<int, object>();

            //fill dates
            foreach (NameAccessValidationList dl in dataList)
            {
                // Names are upper-cased and trimmed before they are stored, so " North " becomes
                // "NORTH". Add throws if two loaded rows share an id.
                nameValues.Add(dl.Id, dl.Name.ToUpper().Trim());
                // Access ids are stored as loaded.
                accessValues.Add(dl.Id, dl.AccessId);
            }

            //assign the dictionaries
            SetListValidationData("Name", nameValues);
            // Each dictionary is assigned under the same key string that GetListValidations
            // registered.
            SetListValidationData("AccessId", accessValues);
        }
    }
}
