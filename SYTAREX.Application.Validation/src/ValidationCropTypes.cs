/*
 * Sets up name and access-id uniqueness lists for crop types. SetListValidationData fills them
 * from the server's validation list, keyed by entity id. GetValidationValueFromModel supplies the
 * value of the model being checked for each registered key.
 */
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace SYTAREX.Application.Validation
{
    public class ValidationCropTypes : ValidationListBase<ValidationCropType>
    {
        #region Constructor

        public ValidationCropTypes(ObservableCollection<CropType> cropTypeList) : base(cropTypeList)
        {
        }

        #endregion Constructor

        #region Override Methods

        public override void GetListValidations()
        {
            AddListValidation<string>("Name", "Name");
            AddListValidation<int>("AccessId", "AccessId");
        }

        /// <summary>
        /// Handles exactly the keys registered in GetListValidations; any other key throws
        /// ArgumentOutOfRangeException. A model that isn't a CropType becomes null here, and
        /// reading its properties then throws.
        /// </summary>
        public override object GetValidationValueFromModel(IValidatedModel model, IListValidation listValidation, string listKey)
        {
            var CropType = model as CropType;
            switch (listKey)
            {
                case "Name":
                    return CropType.Name;

                case "AccessId":
                    return CropType.AccessId;

                default:
                    throw new ArgumentOutOfRangeException(nameof(listKey));
            }
        }

        public override async Task SetListValidationData()
        {
            var result = await new CropTypeSAL().GetValidationList();

            var nameList = new Dictionary<int, object>();
            var accessIContentList = new Dictionary<int, object>();
            foreach (var item in result)
            {
                // Server names are stored uppercased and trimmed. A null Name throws here, and a
                // repeated Id makes Dictionary.Add throw and stops filling the lists.
                nameList.Add(item.Id, item.Name.ToUpper().Trim());
                accessIContentList.Add(item.Id, item.AccessId);
            }

            SetListValidationData("Name", nameList);
            SetListValidationData("AccessId", accessIContentList);
        }

        #endregion Override Methods
    }
}
