/*
 * Validation for sample programs, which are held as Schedule models. The per-item class checks the
 * name through CheckName, and the list class keeps the name uniqueness data. It registers a single
 * Name check, returns a schedule's name as its value, and loads the stored names from
 * SampleProgramSAL, upper-cased, trimmed and keyed by record ID.
 */
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace SYTAREX.Application.Validation
{
    public class ValidationSampleProgram : ValidationBase
    {
        public override async Task CheckValidity()
        {
            var validationItem = (Schedule)Model;
            await CheckName(validationItem.Name, true);
        }
    }
    public class ValidationSamplePrograms : ValidationListBase<ValidationSampleProgram>
    {
        public ValidationSamplePrograms(ObservableCollection<Schedule> sampleProgramList) : base(sampleProgramList) { }

        public override void GetListValidations()
        {
            base.AddListValidation<string>(nameof(Schedule.Name), new string[] { nameof(Schedule.Name) });
        }

        public override object GetValidationValueFromModel(IValidatedModel model, IListValidation listValidation, string listKey)
        {
            var sampleProgram = (Schedule)model;

            if (listKey == nameof(Schedule.Name))
                return sampleProgram.Name;

            // Any key other than Name throws.
            throw new ArgumentOutOfRangeException(nameof(listKey));
        }

        public override async Task SetListValidationData()
        {
            var validationList = await new SampleProgramSAL().GetValidationList();
            var nameValidationList = new Dictionary<int, object>();
            foreach (var validationItem in validationList)
                nameValidationList.Add(validationItem.Id, validationItem.Name.ToUpper().Trim());
            SetListValidationData(nameof(Schedule.Name), nameValidationList);
        }


    }
}
