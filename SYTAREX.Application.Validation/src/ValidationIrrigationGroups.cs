/*
 * Checks irrigation groups against each other and against stored groups for duplicate access ids
 * and names. It registers two list validations and extracts their values from a model. It also
 * loads the stored values from IrrigationGroup_SAL into per-key dictionaries keyed by group Id.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition.Hosting;
using System.Threading.Tasks;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;

namespace SYTAREX.Application.Validation
{
    public class ValidationIrrigationGroups : ValidationListBase<ValidationIrrigationGroup>
    {
        public ValidationIrrigationGroups(ObservableCollection<IrrigationGroup> irrGroupList) : base(irrGroupList)
        {
        }

        public override void GetListValidations()
        {
            AddListValidation<int>("AccessId", "AccessId");
            AddListValidation<string>("Name", "Name");
        }

        public override object GetValidationValueFromModel(IValidatedModel model, IListValidation listValidation, string listKey)
        {
            IrrigationGroup irrGroup = model as IrrigationGroup;
            // The name is returned as stored, while the stored names loaded below are uppercased
            // and trimmed.
            switch (listKey)
            {
                case "AccessId":
                    return irrGroup.AccessId;
                case "Name":
                    return irrGroup.Name;
            }

            // Any key other than the two registered ones throws.
            throw new ArgumentOutOfRangeException("listKey");
        }

        public override async Task SetListValidationData()
        {
            List<NameAccessValidationList> validationList = await new IrrigationGroup_SAL().GetValidationList();
            Dictionary<int, object> nameDic = new Dictionary<int, object>();
            Dictionary<int, object> accessIdDic = new Dictionary<int, object>();

            foreach (NameAccessValidationList validationData in validationList)
            {
                // Blank names and zero access ids are skipped, so they never count as duplicates.
                // Dictionary.Add throws if two rows share an Id.
                if (!string.IsNullOrWhiteSpace(validationData.Name))
                {
                    nameDic.Add(validationData.Id, validationData.Name.ToUpper().Trim());
                }

                if (validationData.AccessId != 0)
                {
                    accessIdDic.Add(validationData.Id, validationData.AccessId);
                }
            }

            SetListValidationData("Name", nameDic);
            SetListValidationData("AccessId", accessIdDic);
        }
    }
}
