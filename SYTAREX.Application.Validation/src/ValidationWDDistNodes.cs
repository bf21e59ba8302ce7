/*
 * Sets up name and access-id uniqueness lists for distribution nodes. SetListValidationData fills
 * them from the server's validation list, keyed by entity id. GetValidationValueFromModel returns
 * the node's own value for each key.
 */
using SYTAREX.Application.Validation.IODef;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Unit = SYTAREX.Domain.Unit;

namespace SYTAREX.Application.Validation
{
    public class ValidationWDDistNodes : ValidationListBase<ValidationWDDistNode>
    {
        #region Constructor

        public ValidationWDDistNodes(ObservableCollection<WDDistNode> weatherStationList) : base(weatherStationList)
        {
        }

        #endregion Constructor

        #region Override Methods

        public override void GetListValidations()
        {
            // The keys come from nameof and evaluate to "Name" and "AccessId". These must stay
            // equal to the string literals in the switch below. Renaming the WDDistNode properties
            // would change the keys here and in SetListValidationData, but not the switch cases,
            // which would then throw.
            AddListValidation<string>(nameof(WDDistNode.Name), nameof(WDDistNode.Name));
            AddListValidation<int>(nameof(WDDistNode.AccessId), nameof(WDDistNode.AccessId));
        }

        /// <summary>
        /// Any key other than the two registered ones throws ArgumentOutOfRangeException. A model
        /// that isn't a WDDistNode becomes null, and reading its properties then throws.
        /// </summary>
        public override object GetValidationValueFromModel(IValidatedModel model, IListValidation listValidation, string listKey)
        {
            var distNode = model as WDDistNode;
            switch (listKey)
            {
                case "Name":
                    return distNode.Name;

                case "AccessId":
                    return distNode.AccessId;

                default:
                    throw new ArgumentOutOfRangeException(nameof(listKey));
            }
        }

        public override async Task SetListValidationData()
        {
            var result = await new WDDistNodeSAL().GetValidationList();

            var nameList = new Dictionary<int, object>();
            var accessContentList = new Dictionary<int, object>();
            foreach (var item in result)
            {
                // Server names are stored uppercased and trimmed, while the model's name above is
                // returned unchanged. A null name or a repeated Id throws.
                nameList.Add(item.Id, item.Name.ToUpper().Trim());
                accessContentList.Add(item.Id, item.AccessId);
            }

            SetListValidationData(nameof(WDDistNode.Name), nameList);
            SetListValidationData(nameof(WDDistNode.AccessId), accessContentList);
        }

        #endregion Override Methods
    }
}
