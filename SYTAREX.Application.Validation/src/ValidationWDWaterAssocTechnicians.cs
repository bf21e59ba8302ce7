/*
 * Sets up list-wide validation for WDWaterAssocTechnician items on UserId: the check is
 * registered, the model's UserId is read for that key, and existing technicians of the association
 * named by WDWaterAssocId are fetched from the service layer into an Id-keyed lookup.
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
    /// Validate a list of water association technicians, check the entire list
    /// </summary>
    public class ValidationWDWaterAssocTechnicians : ValidationListBase<ValidationWDWaterAssocTechnician>
    {
        #region Constructors
        public ValidationWDWaterAssocTechnicians(ObservableCollection<WDWaterAssocTechnician> waterAssocTechnician) : base(waterAssocTechnician) { }
        #endregion

        public override void GetListValidations()
        {
            AddListValidation<int>("UserId", nameof(WDWaterAssocTechnician.UserId));
        }

        /// <summary>
        /// Must be set before SetListValidationData runs, because it is the argument that selects
        /// which association's technicians are fetched.
        /// </summary>
        public int WDWaterAssocId { get; set; }

        public override object GetValidationValueFromModel(IValidatedModel model, IListValidation listValidation, string listKey)
        {
            // A model that is not a WDWaterAssocTechnician becomes null, and reading UserId from
            // it then throws.
            var wdWaterAssocTechnician = model as WDWaterAssocTechnician;
            if (listKey == "UserId")
            {
                return wdWaterAssocTechnician.UserId;
            }
            throw new ArgumentOutOfRangeException(nameof(listKey));
        }

        public override async Task SetListValidationData()
        {
            var sal = new WDWaterAssocTechnicianSAL();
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
