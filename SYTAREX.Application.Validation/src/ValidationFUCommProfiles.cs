/*
 * Checks communication profiles in a list for duplicate names. The list validator registers one
 * "Name" list check. It loads the names of stored profiles from the service layer, upper-cased and
 * trimmed and keyed by profile id, and reads each model's name when comparing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Threading.Tasks;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using System.Collections.ObjectModel;

namespace SYTAREX.Application.Validation
{
    public class ValidationFUCommProfiles : ValidationListBase<ValidationFUCommProfile>
    {
        public ValidationFUCommProfiles(CompositionContainer container, ObservableCollection<CommProfile> commProfiles)
            : base(container, commProfiles)
        {
        }

        public override void GetListValidations()
        {
            AddListValidation<string>("Name", new[] { "Name" });
        }

        public async override Task SetListValidationData()
        {
            // Every returned entry lands in the dictionary; Add throws if the service returns the
            // same Id twice.
            var eValidationList = await new CommProfileSAL().GetValidationList();
            var dictName = new Dictionary<int, object>();

            foreach (var v in eValidationList)
            {
                dictName.Add(v.Id, v.Name.ToUpper().Trim());
            }
            SetListValidationData("Name", dictName);
        }

        /// <summary>
        /// Only the "Name" key is handled; any other key throws ArgumentOutOfRangeException. The
        /// name is returned exactly as stored on the model.
        /// </summary>
        public override object GetValidationValueFromModel(IValidatedModel model, IListValidation listValidation, string listKey)
        {
            var entity = model as CommProfile;
            switch (listKey)
            {
                case "Name":
                    return entity.Name;
                default:
                    throw new ArgumentOutOfRangeException(nameof(listKey));
            }
        }
    }
}
