/*
 * Validation for sample profiles. The per-item class checks the name through CheckName, and the
 * list class keeps the name uniqueness data. The list registers a single Name check and returns a
 * profile's name as its value. It loads the stored names from SampleProfileSAL, upper-cased,
 * trimmed and keyed by record ID.
 */
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace SYTAREX.Application.Validation
{
    public class ValidationSampleProfile : ValidationBase
    {
        public override async Task CheckValidity()
        {
            var validationItem = (SampleProfile)Model;
            await CheckName(validationItem.Name, true);
        }
    }
    public class ValidationSampleProfiles : ValidationListBase<ValidationSampleProfile>
    {
        public ValidationSampleProfiles(ObservableCollection<SampleProfile> sampleProfileList) : base(sampleProfileList) { }

        public override void GetListValidations()
        {
            base.AddListValidation<string>(nameof(SampleProfile.Name), new string[] { nameof(SampleProfile.Name) });
        }

        public override object GetValidationValueFromModel(IValidatedModel model, IListValidation listValidation, string listKey)
        {
            var sampleProfile = (SampleProfile)model;

            if (listKey == nameof(SampleProfile.Name))
                return sampleProfile.Name;

            // Any key other than Name throws.
            throw new ArgumentOutOfRangeException(nameof(listKey));
        }

        public override async Task SetListValidationData()
        {
            var validationList = await new SampleProfileSAL().GetValidationList();
            var nameValidationList = new Dictionary<int, object>();
            foreach (var validationItem in validationList)
                nameValidationList.Add(validationItem.Id, validationItem.Name.ToUpper().Trim());
            // The data is filed under "Name", the key registered in GetListValidations.
            SetListValidationData(nameof(SampleProfile.Name), nameValidationList);
        }
    }
}
