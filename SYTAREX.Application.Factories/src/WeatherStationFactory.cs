/*
 * Creates weather stations with defaults. The name is the next unused value from the validation
 * list, starting at the dictionary prefix. The other fields get fixed values: an active station,
 * no driver (empty Guid) and base ET 7.5. The rain factor is 80, but UseRainForEtCalc is false, so
 * rain is switched off for ET calculation.
 */
using SYTAREX.Application.Validation;
using SYTAREX.Domain;
using SYTAREX.Resources;
using System.Threading.Tasks;

namespace SYTAREX.Application.Factories
{
	[System.ComponentModel.Composition.Export]
	public class WeatherStationFactory
	{
		public DefaultsId DefaultId { get; set; }
		public async Task<WeatherStation> CreateWeatherStation(ValidationWeatherStations validationList)
		{
			WeatherStation weatherStation = new WeatherStation();

			await SetDefault(weatherStation, validationList);

			return weatherStation;
		}
		public async Task SetDefault(WeatherStation weatherStation, ValidationWeatherStations validationList)
		{
			weatherStation.Name = await validationList.GetNextEmptyValue("Name", SytarexDictionary.WeatherStationAutoNameStart);

			weatherStation.Description = string.Empty;
			weatherStation.AccessId = 0;
			weatherStation.Active = true;
			weatherStation.BaseET = 7.5;
			weatherStation.Driver = System.Guid.Empty;
			weatherStation.DriverDetails = string.Empty;
			weatherStation.ETMaxUpDev = 100;
			weatherStation.ETMaxDownDev = 100;
			weatherStation.RainFactorForEtCalc = 80;
			weatherStation.UseRainForEtCalc = false;
			weatherStation.OperationMode = 1;
			weatherStation.ETrFactor = 100;

		}
	}

}
