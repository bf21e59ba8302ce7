/*
 * Supplies list-wide data for comparing calculated value names with each other. GetListValidations
 * registers a single Name check. SetListValidationData loads stored names for the current
 * CalcValueType into a dictionary keyed by id. GetValidationValueFromModel reads the name of an
 * edited CalcValue, and that name is set against the dictionary.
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
    /// List validation for calc values
    /// </summary>
    public class ValidationCalcValues : ValidationListBase<ValidationCalcValue>
    {
        #region Properties

        /// <summary>
        /// Passed to the loader in SetListValidationData, so it should be set before that call.
        /// </summary>
        public IccEntityType CalcValueType
        {
            get;
            set;
        }

        #endregion

        public ValidationCalcValues(ObservableCollection<CalcValue> calcValueList)
            : base(calcValueList)
        { }
     
        public override void GetListValidations()
        {
            AddListValidation<string>("Name", new string[] { "Name" });
        }

        public override object GetValidationValueFromModel(IValidatedModel model, IListValidation listValidation, string listKey)
        {
            var cv = model as CalcValue;

            if (listKey == "Name")
            {
                return cv.Name;
            }

            // Any key other than Name throws, because Name is the only key registered in
            // GetListValidations.
            throw new ArgumentOutOfRangeException("listKey");
        }

        public override async Task SetListValidationData()
        {
            //load the data
            var dataList = await new CalcValueSAL().GetValidationList(CalcValueType);

            //dictionaries for data
            var nameValues = new Dictionary<int, object>();

            //fill dates
            foreach (NameValidationList dl in dataList)
            {
                // Names are upper-cased and trimmed before they are stored, so " Pump1 " becomes
                // "PUMP1". Dictionary.Add throws if two loaded rows share an id.
                nameValues.Add(dl.Id, dl.Name.ToUpper().Trim());
            }

            //assign the dictionaries
            SetListValidationData("Name", nameValues);
        }
    }
}
