/*
 * Sets up name and access-id uniqueness lists for weather stations. SetListValidationData fills
 * them from the server's validation list, keyed by entity id. GetValidationValueFromModel returns
 * the station's value for each key.
 */
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace SYTAREX.Application.Validation
{
    public class ValidationWeatherStations : ValidationListBase<ValidationWeatherStation>
    {
        #region Constructor

        public ValidationWeatherStations(ObservableCollection<WeatherStation> weatherStationList) : base(weatherStationList)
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
        /// isn't a WeatherStation becomes null, and reading its properties then throws.
        /// </summary>
        public override object GetValidationValueFromModel(IValidatedModel model, IListValidation listValidation, string listKey)
        {
            var weatherStation = model as WeatherStation;
            switch (listKey)
            {
                case "Name":
                    return weatherStation.Name;

                case "AccessId":
                    return weatherStation.AccessId;

                default:
                    throw new ArgumentOutOfRangeException(nameof(listKey));
            }
        }

        public override async Task SetListValidationData()
        {
            var result = await new WeatherStationSAL().GetValidationList();

            var nameList = new Dictionary<int, object>();
            var accessIContentList = new Dictionary<int, object>();
            foreach (var item in result)
            {
                // Server names are stored uppercased and trimmed, while the model's name above is
                // returned as is. A null name or a repeated Id throws.
                nameList.Add(item.Id, item.Name.ToUpper().Trim());
                accessIContentList.Add(item.Id, item.AccessId);
            }

            SetListValidationData("Name", nameList);
            SetListValidationData("AccessId", accessIContentList);
        }

        #endregion Override Methods
    }
}
