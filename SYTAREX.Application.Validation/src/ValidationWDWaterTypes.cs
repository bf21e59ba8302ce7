/*
 * Sets up list-wide validation for WDWaterType items on two keys, Name and AccessId: each key is
 * registered, read from the model on request, and filled from the service layer's list of existing
 * water types.
 */
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System;

namespace SYTAREX.Application.Validation
{
    /// <summary>
    /// Validate a list of water types, check the entire list
    /// </summary>
    public class ValidationWDWaterTypes : ValidationListBase<ValidationWDWaterType>
    {
        #region Constructors
        public ValidationWDWaterTypes(ObservableCollection<WDWaterType> waterTypeList) : base(waterTypeList) { }
        #endregion


        public override void GetListValidations()
        {
            AddListValidation<string>("Name", "Name");
            AddListValidation<int>("AccessId", nameof(WDWaterType.AccessId));
        }

        public override object GetValidationValueFromModel(IValidatedModel model, IListValidation listValidation, string listKey)
        {
            // The switch below tests the key first, so an unknown key throws
            // ArgumentOutOfRangeException; a model that is not a WDWaterType becomes null, and
            // reading either known key from it throws.
            var wdWaterType = model as WDWaterType;

            switch (listKey)
            {
                case "Name":
                    return wdWaterType.Name;
                case "AccessId":
                    return wdWaterType.AccessId;
                default:
                    throw new ArgumentOutOfRangeException(nameof(listKey));
            }
        }

        public override async Task SetListValidationData()
        {
            var sal = new WDWaterTypeSAL();
            List<NameAccessValidationList> usersValidList;

            usersValidList = await sal.GetValidationList();

            var usersValid = new Dictionary<int, object>();
            var usersValidAccess = new Dictionary<int, object>();
            foreach (var user in usersValidList)
            {
                // Names are upper-cased and trimmed before storing, so " Well " is held as "WELL";
                // a null name throws here, and Dictionary.Add throws if the list repeats an Id.
                usersValid.Add(user.Id, user.Name.ToUpper().Trim());
                usersValidAccess.Add(user.Id, user.AccessId);
            }

            SetListValidationData("Name", usersValid);
            // Both lookups share the same Id keys, one entry per water type returned.
            SetListValidationData("AccessId", usersValidAccess);
        }
    }
}
