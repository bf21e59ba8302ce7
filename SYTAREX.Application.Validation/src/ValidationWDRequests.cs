/*
 * Wraps a collection of WDRequest items for list validation but defines no list-wide checks:
 * nothing is registered, no reference data is loaded, and asking for any list value throws.
 */
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System;

namespace SYTAREX.Application.Validation
{
    /// <summary>
    /// Validate a list of requests, check the entire list
    /// </summary>
    public class ValidationWDRequests : ValidationListBase<ValidationWDRequest>
    {
        #region Constructors
        public ValidationWDRequests(ObservableCollection<WDRequest> requestsList) : base(requestsList) { }
        #endregion

        public override void GetListValidations()
        {
        }

        public override object GetValidationValueFromModel(IValidatedModel model, IListValidation listValidation, string listKey)
        {
            // GetListValidations registers nothing, so every key reaching this method is unknown.
            throw new ArgumentOutOfRangeException(nameof(listKey));
        }

        public override async Task SetListValidationData()
        {
        }
    }
}
