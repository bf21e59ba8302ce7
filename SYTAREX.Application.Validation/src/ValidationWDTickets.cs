/*
 * Sets up list-wide validation for WDTicket items: GetListValidations registers a Name check,
 * GetValidationValueFromModel reads the ticket's name for that key, and SetListValidationData
 * loads existing tickets from the service layer into Id-keyed lookups of names and access ids.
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
    /// Validate a list of tickets, check the entire list
    /// </summary>
    public class ValidationWDTickets : ValidationListBase<ValidationWDTicket>
    {
        #region Constructors
        public ValidationWDTickets(ObservableCollection<WDTicket> weatherStationList) : base(weatherStationList) { }
        #endregion

        public override void GetListValidations()
        {
            AddListValidation<string>("Name", "Name");
        }

        public override object GetValidationValueFromModel(IValidatedModel model, IListValidation listValidation, string listKey)
        {
            // A model that is not a WDTicket becomes null here, and reading Name from it then
            // throws.
            var wdTicket = model as WDTicket;
            if (listKey == "Name")
            {
                return wdTicket.Name;
            }
            // Name is the only key handled; any other key throws.
            throw new ArgumentOutOfRangeException(nameof(listKey));
        }

        public override async Task SetListValidationData()
        {
            var sal = new WDTicketSAL();
            List<NameAccessValidationList> usersValidList;

            usersValidList = await sal.GetValidationList();

            var usersValid = new Dictionary<int, object>();
            var usersValidAccess = new Dictionary<int, object>();
            foreach (var user in usersValidList)
            {
                // Names are stored upper-cased and trimmed, so "Pump A " is held as "PUMP A";
                // Dictionary.Add throws if the fetched list repeats an Id.
                usersValid.Add(user.Id, user.Name.ToUpper().Trim());
                usersValidAccess.Add(user.Id, user.AccessId);
            }

            SetListValidationData("Name", usersValid);
            SetListValidationData("AccessId", usersValidAccess);
        }
    }
}
