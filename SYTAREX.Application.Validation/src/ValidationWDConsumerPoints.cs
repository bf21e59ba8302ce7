/*
 * Sets up name, access-id and plot-number uniqueness lists for consumer points.
 * SetListValidationData fills them from the server's validation list, keyed by entity id.
 * GetValidationValueFromModel returns the value of the model being checked for each of the three
 * keys.
 */
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace SYTAREX.Application.Validation
{
    public class ValidationWDConsumerPoints : ValidationListBase<ValidationWDConsumerPoint>
    {
        #region Constructor

        public ValidationWDConsumerPoints(ObservableCollection<WDConsumerPoint> weatherStationList) : base(weatherStationList)
        {
        }

        #endregion Constructor

        #region Override Methods

        public override void GetListValidations()
        {
            AddListValidation<string>("Name", "Name");
            AddListValidation<int>("AccessId", "AccessId");
            // Each key registered here needs a matching case in GetValidationValueFromModel and a
            // list filled in SetListValidationData.
            AddListValidation<string>("PlotNumber", "PlotNumber");
        }

        /// <summary>
        /// Only the three registered keys are handled; any other key throws
        /// ArgumentOutOfRangeException. A model of another type becomes null, and reading its
        /// properties then throws.
        /// </summary>
        public override object GetValidationValueFromModel(IValidatedModel model, IListValidation listValidation, string listKey)
        {
            var consumerPoint = model as WDConsumerPoint;
            switch (listKey)
            {
                case "Name":
                    return consumerPoint.Name;

                case "AccessId":
                    return consumerPoint.AccessId;

                // The model's PlotNumber is returned as is. The server side fills this key from
                // each item's Number field.
                case "PlotNumber":
                    return consumerPoint.PlotNumber;

                default:
                    throw new ArgumentOutOfRangeException(nameof(listKey));
            }
        }

        public override async Task SetListValidationData()
        {
            var result = await new WDConsumerPointSAL().GetValidationList();

            var nameList = new Dictionary<int, object>();
            var plotNumberList = new Dictionary<int, object>();
            var accessIContentList = new Dictionary<int, object>();
            foreach (var item in result)
            {
                // Names are uppercased and trimmed, and a null name throws. A repeated server Id
                // makes Dictionary.Add throw before any list is handed on.
                nameList.Add(item.Id, item.Name.ToUpper().Trim());
                accessIContentList.Add(item.Id, item.AccessId);
                // A null server number is stored as the empty string, so all unnumbered points
                // share one value in the PlotNumber list.
                plotNumberList.Add(item.Id, item.Number ?? string.Empty);
            }

            SetListValidationData("Name", nameList);
            SetListValidationData("AccessId", accessIContentList);
            SetListValidationData("PlotNumber", plotNumberList);
        }

        #endregion Override Methods
    }
}
