/*
 * Supplies list-wide data for comparing user balance factor names. GetListValidations registers
 * only Name. SetListValidationData loads stored names into a dictionary keyed by id.
 * GetValidationValueFromModel reads the name of an edited factor so it can be set against that
 * dictionary.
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
    /// List validation for UserBalanceFactors
    /// </summary>
    public class ValidationUserBalanceFactors : ValidationListBase<ValidationUserBalanceFactor>
    {
        public ValidationUserBalanceFactors(ObservableCollection<UserBalanceFactor> userBalanceFactorList)
            : base(userBalanceFactorList)
        { }
     
        public override void GetListValidations()
        {
            AddListValidation<string>("Name", new string[] { "Name" });
        }

        public override object GetValidationValueFromModel(IValidatedModel model, IListValidation listValidation, string listKey)
        {
            var ubf = model as UserBalanceFactor;

            if (listKey == "Name")
            {
                return ubf.Name;
            }

            // Any key other than Name throws, because Name is the only key registered.
            throw new ArgumentOutOfRangeException("listKey");
        }

        public override async Task SetListValidationData()
        {
            //load the data
            var dataList = await new UserBalanceFactorSAL().GetValidationList();

            //dictionaries for data
            var nameValues = new Dictionary<int, object>();

            //fill dates
            foreach (NameAccessValidationList dl in dataList)
            {
                // Names are upper-cased and trimmed, so " Summer " becomes "SUMMER". Add throws if
                // two loaded rows share an id.
                nameValues.Add(dl.Id, dl.Name.ToUpper().Trim());
            }

            //assign the dictionaries
            SetListValidationData("Name", nameValues);
        }
    }
}
