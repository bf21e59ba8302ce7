/*
 * Sets up name and access-id uniqueness lists for water sources. SetListValidationData fills them
 * from the server's validation list, keyed by entity id. GetValidationValueFromModel returns the
 * source's value for each key.
 */
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace SYTAREX.Application.Validation
{
    public class ValidationWDWaterSources : ValidationListBase<ValidationWDWaterSource>
    {
        #region Constructor

        public ValidationWDWaterSources(ObservableCollection<WDWaterSource> domainsList) : base(domainsList)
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
        /// Any key other than "Name" or "AccessId" throws ArgumentOutOfRangeException. A model that
        /// isn't a WDWaterSource becomes null, and reading its properties then throws.
        /// </summary>
        public override object GetValidationValueFromModel(IValidatedModel model, IListValidation listValidation, string listKey)
        {
            var wsSource = model as WDWaterSource;
            switch (listKey)
            {
                case "Name":
                    // The model's name is uppercased but not trimmed. A null Name throws here.
                    return wsSource.Name.ToUpper();

                case "AccessId":
                    return wsSource.AccessId;

                default:
                    throw new ArgumentOutOfRangeException(nameof(listKey));
            }
        }

        public override async Task SetListValidationData()
        {
            var result = await new WDWaterSourceSAL().GetValidationList();

            var nameList = new Dictionary<int, object>();
            var accessIContentList = new Dictionary<int, object>();
            foreach (var item in result)
            {
                // Server names are uppercased without trimming, the same treatment the model's
                // name gets above. A null name or a repeated Id throws.
                nameList.Add(item.Id, item.Name.ToUpper());
                accessIContentList.Add(item.Id, item.AccessId);
            }

            SetListValidationData("Name", nameList);
            SetListValidationData("AccessId", accessIContentList);
        }

        #endregion Override Methods
    }
}
