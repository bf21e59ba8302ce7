/*
 * Sets up name and access-id uniqueness lists for water associations. SetListValidationData fills
 * them from the server's validation list, keyed by entity id. GetValidationValueFromModel returns
 * the association's value for each key.
 */
using SYTAREX.Domain;
using SYTAREX.Resources;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace SYTAREX.Application.Validation
{
    public class ValidationWDWaterAssocs : ValidationListBase<ValidationWDWaterAssoc>
    {
        #region Constructor

        public ValidationWDWaterAssocs(ObservableCollection<WDWaterAssoc> waterAssocList) : base(waterAssocList)
        {
        }

        #endregion Constructor

        #region Override Methods

        public override void GetListValidations()
        {
            // The key strings here must match both the switch cases in GetValidationValueFromModel
            // and the keys passed to SetListValidationData.
            AddListValidation<string>("Name", "Name");
            AddListValidation<int>("AccessId", "AccessId");
        }

        /// <summary>
        /// Any key other than "Name" or "AccessId" throws ArgumentOutOfRangeException. A model that
        /// isn't a WDWaterAssoc becomes null, and reading its properties then throws.
        /// </summary>
        public override object GetValidationValueFromModel(IValidatedModel model, IListValidation listValidation, string listKey)
        {
            var waterAssoc = model as WDWaterAssoc;
            switch (listKey)
            {
                case "Name":
                    return waterAssoc.Name;

                case "AccessId":
                    return waterAssoc.AccessId;

                default:
                    throw new ArgumentOutOfRangeException(nameof(listKey));
            }
        }

        public override async Task SetListValidationData()
        {
            var result = await new WDWaterAssocSAL().GetValidationList();

            var nameList = new Dictionary<int, object>();
            var accessIContentList = new Dictionary<int, object>();
            foreach (var item in result)
            {
                // Names are stored uppercased and trimmed. A null name, or a repeated Id reaching
                // Dictionary.Add, throws before either list is set.
                nameList.Add(item.Id, item.Name.ToUpper().Trim());
                accessIContentList.Add(item.Id, item.AccessId);
            }

            SetListValidationData("Name", nameList);
            SetListValidationData("AccessId", accessIContentList);
        }

        #endregion Override Methods
    }
}
