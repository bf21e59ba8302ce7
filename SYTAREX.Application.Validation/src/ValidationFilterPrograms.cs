/*
 * Supplies list-level uniqueness data for FilterProgram models under two keys, Name and AccessId.
 * SetListValidationData loads every stored program's Id, name and access number through
 * FilterProgramSAL into two Id-keyed dictionaries. GetValidationValueFromModel produces the
 * comparable value from a program being edited, so the base class can detect duplicates against
 * them.
 */
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Threading.Tasks;

namespace SYTAREX.Application.Validation
{
    public class ValidationFilterPrograms : ValidationListBase<ValidationFilterProgram>
    {
        #region Constructors

        public ValidationFilterPrograms(CompositionContainer container, System.Collections.ObjectModel.ObservableCollection<FilterProgram> filterProgramList)
            : base(container, filterProgramList)
        {
        }

        #endregion

        // Validation Miscellaneous
        #region List Validations

        public override void GetListValidations()
        {
            // Upper Case
            AddListValidation<string>("Name", new string[] { "Name" });
            // Greater 0, & Unique 
            AddListValidation<int>("AccessId", new string[] { "AccessId" });
        }

        public override object GetValidationValueFromModel(IValidatedModel model, IListValidation listValidation, string listKey)
        {
            FilterProgram modelFilterProgram = model as FilterProgram;

            switch (listKey)
            {
                case "Name":
                    // A null Name becomes an empty string instead of throwing. The value is
                    // upper-cased and trimmed the same way as the stored names, so " Flush A "
                    // becomes "FLUSH A".
                    return (modelFilterProgram.Name ?? string.Empty).ToUpper().Trim();
                case "AccessId":
                    // AccessId is returned unchanged, including 0.
                    return modelFilterProgram.AccessId;
                default:
                    throw new ArgumentOutOfRangeException("listKey");
            }
        }

        public override async Task SetListValidationData()
        {
            FilterProgramSAL filterProgramSAL = new FilterProgramSAL();
            List<NameAccessValidationList> filterProgramValidationList = await filterProgramSAL.GetValidationList();
            Dictionary<int, object> keyValue = new Dictionary<int, object>();
            Dictionary<int, object> keyValueAccessNumber = new Dictionary<int, object>();

            foreach (NameAccessValidationList filterProgram in filterProgramValidationList)
            {
                keyValue.Add(filterProgram.Id, filterProgram.Name.ToUpper().Trim());
                // Programs with AccessId 0 are left out of the AccessId dictionary, so a stored 0
                // is never among the values compared.
                if (filterProgram.AccessId != 0)
                    keyValueAccessNumber.Add(filterProgram.Id, filterProgram.AccessId);
            }

            // Set the validation dictionary
            SetListValidationData("Name", keyValue);
            // Both key strings must match the names registered in GetListValidations.
            SetListValidationData("AccessId", keyValueAccessNumber);
        }
        #endregion
    }
}
