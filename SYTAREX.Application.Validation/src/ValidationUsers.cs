/*
 * Keeps the login uniqueness data for users. It registers a single "Login" check whose model value
 * is the upper-cased login, and loads the stored values from UserSAL keyed by record ID.
 */
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace SYTAREX.Application.Validation
{
    public class ValidationUsers : ValidationListBase<ValidationUser>
    {
        public ValidationUsers(CompositionContainer container, ObservableCollection<User> usersList) : base(container, usersList) { }

        public override void GetListValidations()
        {
            base.AddListValidation<string>("Login", new string[] { "Login" });
        }

        public override object GetValidationValueFromModel(IValidatedModel model, IListValidation listValidation, string listKey)
        {
            var user = (User)model;
            // A null Login throws here, because ToUpper is called on it directly.
            if (listKey == "Login")
                return user.Login.ToUpper();
            throw new ArgumentOutOfRangeException(nameof(listKey));
        }

        public override async Task SetListValidationData()
        {
            var validationList = await new UserSAL().GetValidationList();

            var loginValidationList = new Dictionary<int, object>();
            foreach (var validationItem in validationList)
                loginValidationList.Add(validationItem.Id, validationItem.Name.ToUpper());
            // nameof(User.Login) yields "Login", the key registered in GetListValidations.
            SetListValidationData(nameof(User.Login), loginValidationList);
        }
    }
}
