/*
 * Registers Name as the only list-checked key for FUParametersProfile records and reads it from
 * the model. It also loads every stored profile name from ParametersProfileSAL into a dictionary
 * keyed by row id.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces;

namespace SYTAREX.Application.Validation
{
    public class ValidationFieldUnitParams : ValidationListBase<ValidationFieldUnitParam>
    {
        public ValidationFieldUnitParams(ObservableCollection<FUParametersProfile> paramList) : base(paramList)
        {
        }

        public override void GetListValidations()
        {
            AddListValidation<string>("Name", new[] { "Name" });
        }

        public override object GetValidationValueFromModel(IValidatedModel model, IListValidation listValidation, string listKey)
        {
            FUParametersProfile param = model as FUParametersProfile;

            // Any other key throws ArgumentOutOfRangeException, since Name is the only key
            // registered.
            if (listKey == "Name")
            {
                return param.Name;
            }
            throw new ArgumentOutOfRangeException(nameof(listKey));
        }

        public override async Task SetListValidationData()
        {
            List<NameValidationList> parameterList = await new ParametersProfileSAL().GetValidationList();
            Dictionary<int, object> nameList = new Dictionary<int, object>();

            foreach (NameValidationList data in parameterList)
            {
                // Stored names are upper-cased and trimmed, so " Default " is kept as "DEFAULT".
                nameList.Add(data.Id, data.Name.ToUpper().Trim());
            }

            SetListValidationData("Name", nameList);
        }
    }
}
