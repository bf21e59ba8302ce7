using System.ServiceModel;
using System.Threading.Tasks;
using SYTAREX.Common;
using SYTAREX.Service.Interfaces.ReportDef;

namespace SYTAREX.Service.Interfaces {
	/// <summary>The actions available for the external service.</summary>
	[ServiceContract]
	public interface IWeatherStationService {
		/// <summary>Get the configuration and data for the Campbell Scientific weather station</summary>
		[OperationContract]
		[FaultContract(typeof(IccServerException))]
		Task<WeatherStationResponse> GetData(WeatherStationRequest request);

		/// <summary>Update the preferences of a weather station</summary>
		[OperationContract]
		[FaultContract(typeof(IccServerException))]
		Task<WeatherStationResponse> Update(WeatherStationRequest request);

		/// <summary>Sample the weather station to get new data</summary>
		[OperationContract]
		[FaultContract(typeof(IccServerException))]
		Task<WeatherStationResponse> Sample(WeatherStationRequest request);

		/// <summary>Get actual Evapotranspiration Values</summary>
		[OperationContract]
		[FaultContract(typeof(IccServerException))]
		Task<WeatherStationResponse> GetActualET(WeatherStationRequest req);

		/// <summary>Get forced (not yet finalized) Evapotranspiration Values</summary>
		[OperationContract]
		[FaultContract(typeof(IccServerException))]
		Task<WeatherStationResponse> GetForceET(WeatherStationRequest req);

		/// <summary>Get the last Evapotranspiration Values (for today or this evening)</summary>
		[OperationContract]
		[FaultContract(typeof(IccServerException))]
		Task<WeatherStationResponse> GetLastET(WeatherStationRequest request);

		/// <summary>Get the Evapotranspiration Values of today</summary>
		[OperationContract]
		[FaultContract(typeof(IccServerException))]
		Task<WeatherStationResponse> GetTodayETs(WeatherStationRequest request);

		/// <summary>Get the generated Evapotranspiration Values</summary>
		[OperationContract]
		[FaultContract(typeof(IccServerException))]
		Task<WeatherStationResponse> GetUsedET(WeatherStationRequest request);

		/// <summary>Finalize Evapotranspiration Values</summary>
		[OperationContract]
		[FaultContract(typeof(IccServerException))]
		Task<WeatherStationResponse> FinalizeET(WeatherStationRequest request);

		/// <summary>Get the data for the next sample</summary>
		[OperationContract]
		[FaultContract(typeof(IccServerException))]
		Task<WeatherStationResponse> GetNextSample(WeatherStationRequest request);
	}

}
