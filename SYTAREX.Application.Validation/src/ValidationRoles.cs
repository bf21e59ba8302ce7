/*
 * Checks roles for duplicate names and access ids against stored roles. Both sides of the name
 * comparison are trimmed and uppercased: the model value in GetValidationValueFromModel and the
 * stored values loaded from RoleSAL. The container is passed through to the base list.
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
    public class ValidationRoles : ValidationListBase<ValidationRole>
    {
        public ValidationRoles(CompositionContainer container, ObservableCollection<Role> rolesList)
            : base(container, rolesList)
        {
        }

        public override void GetListValidations()
        {
            AddListValidation<string>("Name", "Name");
            AddListValidation<int>("AccessId", "AccessId");
        }

        public override object GetValidationValueFromModel(IValidatedModel model, IListValidation listValidation, string listKey)
        {
            Role validationRole = model as Role;
            switch (listKey)
            {
                case "Name":
                    // Normalizing here matches the stored names below, so " admin" and "ADMIN "
                    // compare equal; a null Name throws.
                    return validationRole.Name.Trim().ToUpper();
                case "AccessId":
                    return validationRole.AccessId;
            }

            throw new ArgumentOutOfRangeException("listKey");
        }

        public override async Task SetListValidationData()
        {
            List<NameAccessValidationList> validationList = await new RoleSAL().GetValidationList();
            Dictionary<int, object> nameDic = new Dictionary<int, object>();
            Dictionary<int, object> accessIdDic = new Dictionary<int, object>();

            // Every stored row is added, including empty names and access id 0. A null name
            // throws, and a repeated Id makes Dictionary.Add throw.
            foreach (NameAccessValidationList validationData in validationList)
            {
                nameDic.Add(validationData.Id, validationData.Name.ToUpper().Trim());
                accessIdDic.Add(validationData.Id, validationData.AccessId);
            }

            SetListValidationData("Name", nameDic);
            SetListValidationData("AccessId", accessIdDic);
        }
    }
}
