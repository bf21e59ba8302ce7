/*
 * Sets up list-wide validation for WDWaterAssocUser items on UserId: the check is registered, the
 * model's UserId is read for that key, and existing members of the association named by
 * WDWaterAssocId are fetched from the service layer into an Id-keyed lookup.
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
    /// Validate a list of water association users, check the entire list
    /// </summary>
    public class ValidationWDWaterAssocUsers : ValidationListBase<ValidationWDWaterAssocUser>
    {
        #region Constructors
        public ValidationWDWaterAssocUsers(ObservableCollection<WDWaterAssocUser> waterAssocUser) : base(waterAssocUser) { }
        #endregion

        public override void GetListValidations()
        {
            AddListValidation<int>("UserId", nameof(WDWaterAssocUser.UserId));
        }

        /// <summary>
        /// Must be set before SetListValidationData runs, since it is passed to the fetch that
        /// chooses whose members are loaded.
        /// </summary>
        public int WDWaterAssocId { get; set; }

        public override object GetValidationValueFromModel(IValidatedModel model, IListValidation listValidation, string listKey)
        {
            // A model that is not a WDWaterAssocUser becomes null, and reading UserId from it then
            // throws.
            var wdWaterAssocUser = model as WDWaterAssocUser;
            if (listKey == "UserId")
            {
                return wdWaterAssocUser.UserId;
            }
            throw new ArgumentOutOfRangeException(nameof(listKey));
        }

        public override async Task SetListValidationData()
        {
            var sal = new WDWaterAssocUserSAL();
            List<NameAccessValidationList> usersValidList;

            usersValidList = await sal.GetValidationList(WDWaterAssocId);

            var usersValid = new Dictionary<int, object>();

            foreach (var user in usersValidList)
            {
                // Each entry's AccessId is stored under its Id; Dictionary.Add throws if the
                // fetched list repeats an Id.
                usersValid.Add(user.Id, user.AccessId);
            }

            SetListValidationData("UserId", usersValid);
        }

    }
}
