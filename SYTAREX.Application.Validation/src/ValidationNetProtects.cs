/*
 * Supplies list-wide data for NetProtect name and access id uniqueness. Two keys are registered.
 * SetListValidationData loads the stored records into one dictionary per key, indexed by id.
 * GetValidationValueFromModel reads the same two values off an edited NetProtect so they can be
 * compared.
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
    /// List validation for NetProtect
    /// </summary>
    public class ValidationNetProtects : ValidationListBase<ValidationNetProtect>
    {
        public ValidationNetProtects(ObservableCollection<NetProtect> NetProtectList)
            : base(NetProtectList)
        { }
     
        public override void GetListValidations()
        {
            AddListValidation<string>("Name", new string[] { "Name" });
            AddListValidation<int>("AccessId", new string[] { "AccessId" });
        }

        public override object GetValidationValueFromModel(IValidatedModel model, IListValidation listValidation, string listKey)
        {
            var app = model as NetProtect;

            switch (listKey)
            {
                case "Name":
                    return app.Name;
                case "AccessId":
                    return app.AccessId;
                default:
                    // Any key that was not registered in GetListValidations throws.
                    throw new ArgumentOutOfRangeException("listKey");
            }
                
        }

        public override async Task SetListValidationData()
        {
            //load the data
            var dataList = await new NetProtectSAL().GetValidationList();

            //dictionaries for data
            var nameValues = new Dictionary<int, object>();
            var accessValues = new Dictionary<int, object>();

            //fill dates
            foreach (NameAccessValidationList dl in dataList)
            {
                // Names are upper-cased and trimmed, so "net a " is stored as "NET A". Add throws
                // if an id repeats.
                nameValues.Add(dl.Id, dl.Name.ToUpper().Trim());
                // Access ids are stored as loaded, without any normalising.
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
