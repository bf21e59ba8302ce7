/*
 * Wraps calls to a weather station service for client code. Each method gets a service handle,
 * fills a WeatherStationRequest with only the fields that operation needs, and runs the call
 * through the inherited ExecuteAsync. Most methods then pass the response through Uncompress, so
 * data sent as zipped payloads lands in the typed response properties before anything is read.
 * Some calls also leave results on the instance (UsedByOperDoamin, Project, UsersLookup,
 * TodayForce, CompelledET, ActualET, NextSample, ErrorMessage). Callers read these after awaiting
 * the matching call; a call that gets no usable response leaves the earlier values in place.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Service.Helper;

namespace SYTAREX.Application
{
    /// <summary>
    /// ExecuteAsync, Timeout and ErrorMessage are not declared here, so they come from CommonSAL,
    /// which this class specializes to IWeatherStationService.
    /// </summary>
    public class WeatherStationSAL : CommonSAL<IWeatherStationService>
    {
        /// <summary>
        /// Only GetWeatherStations writes this, copying the response's UsedByOperDomain list; it
        /// stays unchanged when that call returns null.
        /// </summary>
        public List<LookupData> UsedByOperDoamin;

        /// <summary>
        /// filters and sortFields go to the request unchanged, so the defaults send null and what
        /// null means is left to the service; includeUsedBy likewise only sets the request flag.
        /// </summary>
        public async Task<List<WeatherStation>> GetWeatherStations(bool includeUsedBy, List<int> filters = null, List<int> sortFields = null)
        {
            var service = ServiceHelper.GetService<IWeatherStationService>(false);
            WeatherStationRequest request = new WeatherStationRequest();
            request.IncludeUsedBy = includeUsedBy;
            request.Filters = filters;
            request.SortFields = sortFields;

            WeatherStationResponse weatherStationResponse = null;
            // Uncompress has to run before the null check, because the station list may arrive
            // only inside ZipData and would otherwise look missing.
            weatherStationResponse = await ExecuteAsync(service, (client) => { return client.GetData(request); } );
            Uncompress(weatherStationResponse);
            // Returning here skips the three assignments below, so Project, UsersLookup and
            // UsedByOperDoamin keep whatever an earlier call stored.
            if (weatherStationResponse == null || weatherStationResponse.WeatherStations == null)
            {
                return null;
            }
            UsedByOperDoamin = weatherStationResponse.UsedByOperDomain;
            Project = weatherStationResponse.Project;
            UsersLookup = weatherStationResponse.UsersLookup;
            return weatherStationResponse.WeatherStations;
        }

        /// <summary>
        /// Any count other than exactly one gives null, so zero matches and two matches look the
        /// same to the caller.
        /// </summary>
        public async Task<WeatherStation> Get(int weatherStationId)
        {
            var service = ServiceHelper.GetService<IWeatherStationService>(false);
            WeatherStationRequest request = new WeatherStationRequest();
            request.Id = weatherStationId;

            WeatherStationResponse weatherStationResponse = null;
            weatherStationResponse = await ExecuteAsync(service, (client) => { return client.GetData(request); });
            Uncompress(weatherStationResponse);
            if (weatherStationResponse == null || weatherStationResponse.WeatherStations == null || weatherStationResponse.WeatherStations.Count != 1)
            {
                return null;
            }
            return weatherStationResponse.WeatherStations[0];
        }

        /// <summary>
        /// Same exactly-one rule as the id lookup, but the request carries the name in SelectName
        /// instead of an Id.
        /// </summary>
        public async Task<WeatherStation> Get(string name)
        {
            var service = ServiceHelper.GetService<IWeatherStationService>(false);
            WeatherStationRequest request = new WeatherStationRequest();
            request.SelectName = name;

            WeatherStationResponse weatherStationResponse = null;
            weatherStationResponse = await ExecuteAsync(service, (client) => { return client.GetData(request); });
            Uncompress(weatherStationResponse);
            if (weatherStationResponse == null || weatherStationResponse.WeatherStations == null || weatherStationResponse.WeatherStations.Count != 1)
            {
                return null;
            }
            return weatherStationResponse.WeatherStations[0];            
        }

        /// <summary>
        /// A null argument throws before any service handle is taken; otherwise the single station
        /// is wrapped in a one-item list so it shares the Update path with the list overloads.
        /// </summary>
        public async Task<WeatherStation> Save(WeatherStation weatherStation)
        {
            if (weatherStation == null)
            {
                throw new ArgumentNullException("weatherStation");
            }
            var service = ServiceHelper.GetService<IWeatherStationService>(false);
            WeatherStationRequest request = new WeatherStationRequest();
            request.DataList = new List<WeatherStation>() { weatherStation };

            WeatherStationResponse weatherStationResponse = null;
            weatherStationResponse = await ExecuteAsync(service, (client) => { return client.Update(request); });
            Uncompress(weatherStationResponse);
            // If the service returns zero or several stations for the one sent, the caller gets
            // null rather than any of them.
            if (weatherStationResponse == null || weatherStationResponse.WeatherStations == null || weatherStationResponse.WeatherStations.Count != 1)
            {
                return null;
            }
            return weatherStationResponse.WeatherStations[0];            
        }

        /// <summary>
        /// Same as the two-argument overload with fromField set to false.
        /// </summary>
        public async Task<List<WeatherStation>> Save(List<WeatherStation> weatherStations)
        {
            return await Save(weatherStations, false);
        }

        /// <summary>
        /// The list is sent as given, and fromField only sets the request's FromField flag. The
        /// result is the service's returned list, or null when there is none.
        /// </summary>
        public async Task<List<WeatherStation>> Save(List<WeatherStation> weatherStations, bool fromField)
        {
            if (weatherStations == null)
            {
                throw new ArgumentNullException("weatherStations");
            }
            var service = ServiceHelper.GetService<IWeatherStationService>(false);
            WeatherStationRequest request = new WeatherStationRequest();
            request.DataList = weatherStations;
            request.FromField = fromField;

            WeatherStationResponse response = null;
            response = await ExecuteAsync(service, (client) => { return client.Update(request); });
            Uncompress(response);
            if (response == null || response.WeatherStations == null)
            {
                return null;
            }
            return response.WeatherStations;            
        }

        /// <summary>
        /// actualETs and forceETs are not checked and may be null; they ride in the same Update
        /// request as the stations. Only the station list from the response is returned.
        /// </summary>
        public async Task<List<WeatherStation>> Save(List<WeatherStation> weatherStations, List<WeatherStationET> actualETs, List<WeatherStationForceET> forceETs)
        {
            if (weatherStations == null)
            {
                throw new ArgumentNullException("weatherStations");
            }
            var service = ServiceHelper.GetService<IWeatherStationService>(false);
            WeatherStationRequest request = new WeatherStationRequest();
            request.DataList = weatherStations;
            request.ActualETList = actualETs;
            request.ForceETList = forceETs;

            WeatherStationResponse response = null;
            response = await ExecuteAsync(service, (client) => { return client.Update(request); });
            Uncompress(response);
            if (response == null || response.WeatherStations == null)
            {
                return null;
            }
            return response.WeatherStations;            
        }

        /// <summary>
        /// JustLookup asks GetData for the lookup list alone; null comes back when the response or
        /// its LookupDataList is missing.
        /// </summary>
        public async Task<List<LookupData>> GetLookup()
        {
            var service = ServiceHelper.GetService<IWeatherStationService>(false);
            WeatherStationRequest request = new WeatherStationRequest();
            request.JustLookup = true;

            WeatherStationResponse weatherStationResponse = null;
            weatherStationResponse = await ExecuteAsync(service, (client) => { return client.GetData(request); });
            Uncompress(weatherStationResponse);

            if (weatherStationResponse == null || weatherStationResponse.LookupDataList == null)
            {
                return null;
            }
            return weatherStationResponse.LookupDataList;
        }

        /// <summary>
        /// Same pattern as GetLookup, with JustValidationList set and the ValidationList read back.
        /// </summary>
        public async Task<List<NameAccessValidationList>> GetValidationList()
        {
            var service = ServiceHelper.GetService<IWeatherStationService>(false);
            WeatherStationRequest request = new WeatherStationRequest();
            request.JustValidationList = true;

            WeatherStationResponse weatherStationResponse = null;
            weatherStationResponse = await ExecuteAsync(service, (client) => { return client.GetData(request); });
            Uncompress(weatherStationResponse);
            if (weatherStationResponse == null || weatherStationResponse.ValidationList == null)
            {
                return null;
            }
            return weatherStationResponse.ValidationList;
        }

        /// <summary>
        /// ws must be non-null, because its Id is read without a check. numberOfDaysToSample
        /// defaults to 1 and is passed through unchanged.
        /// </summary>
        public async Task<bool> Sample(WeatherStation ws, int numberOfDaysToSample = 1)
        {
            var service = ServiceHelper.GetService<IWeatherStationService>(false);
            WeatherStationRequest request = new WeatherStationRequest();
            request.NumberOfDaysToSample = numberOfDaysToSample;
            request.Id = ws.Id;
            // Timeout is set on this shared instance before the call, and this method does not
            // restore it afterwards.
            Timeout = TimeSpan.FromMinutes(5);

            WeatherStationResponse weatherStationResponse = null;
            // No Uncompress here: only NextSample, ErrorMessage and Success are read from the
            // response.
            weatherStationResponse = await ExecuteAsync(service, (client) => { return client.Sample(request); });
            if (weatherStationResponse == null)
            {
                return false;
            }
            // A null response returns false before these lines run, so NextSample and ErrorMessage
            // then keep their earlier values.
            NextSample = weatherStationResponse.NextSample;
            ErrorMessage = weatherStationResponse.ErrorMessage;
            return weatherStationResponse.Success;
        }

        /// <summary>
        /// start and end go out as StartPeriod and EndPeriod. A non-null response can still carry a
        /// null WeatherStationActualETs list, and that null is returned as is.
        /// </summary>
        public async Task<List<WeatherStationET>> GetActualETList(int weatherStationId, DateTime start, DateTime end)
        {
            var service = ServiceHelper.GetService<IWeatherStationService>(false);
            WeatherStationRequest request = new WeatherStationRequest();
            request.Id = weatherStationId;
            request.StartPeriod = start;
            request.EndPeriod = end;

            WeatherStationResponse weatherStationResponse = null;
            weatherStationResponse = await ExecuteAsync(service, (client) => { return client.GetActualET(request); });
            Uncompress(weatherStationResponse);
            if (weatherStationResponse == null)
            {
                return null;
            }
            return weatherStationResponse.WeatherStationActualETs;
        }

        /// <summary>
        /// Mirrors GetActualETList, calling GetForceET and returning WeatherStationForceETs, which
        /// may be null.
        /// </summary>
        public async Task<List<WeatherStationForceET>> GetForceETList(int weatherStationId, DateTime start, DateTime end)
        {
            var service = ServiceHelper.GetService<IWeatherStationService>(false);
            WeatherStationRequest request = new WeatherStationRequest();
            request.Id = weatherStationId;
            request.StartPeriod = start;
            request.EndPeriod = end;

            WeatherStationResponse weatherStationResponse = null;
            weatherStationResponse = await ExecuteAsync(service, (client) => { return client.GetForceET(request); });
            Uncompress(weatherStationResponse);
            if (weatherStationResponse == null)
            {
                return null;
            }
            return weatherStationResponse.WeatherStationForceETs;
        }

        /// <summary>
        /// Written by GetActualET; double.MinValue here means the last response carried no force
        /// ET.
        /// </summary>
        public double TodayForce { get; set; }
        /// <summary>
        /// Written by GetTodayETs, from the first force ET entry or null.
        /// </summary>
        public double? CompelledET { get; set; }
        /// <summary>
        /// Written by GetTodayETs, from the response's actual ET value or null.
        /// </summary>
        public double? ActualET { get; set; }
        /// <summary>
        /// Calls GetLastET. It returns the actual ET record and stores the force value in
        /// TodayForce as a side result.
        /// </summary>
        public async Task<WeatherStationET> GetActualET(int weatherStationId)
        {
            // double.MinValue is the marker for "no force value": it is what TodayForce gets when
            // the list is null or empty.
            double todayForce = double.MinValue;
            var service = ServiceHelper.GetService<IWeatherStationService>(false);
            WeatherStationRequest request = new WeatherStationRequest();
            request.Id = weatherStationId;

            WeatherStationResponse response = null;
            response = await ExecuteAsync(service, (client) => { return client.GetLastET(request); });
            Uncompress(response);
            if (response == null)
            {
                return null;
            }
            if (response.WeatherStationForceETs != null && response.WeatherStationForceETs.Count > 0)
            {
                // Only the first entry is used. With two force ETs whose values are 3.1 and 2.4,
                // TodayForce becomes 3.1.
                todayForce = response.WeatherStationForceETs[0].Value;
            }
            // Skipped when the response is null, so TodayForce then keeps its previous value.
            TodayForce = todayForce;
            return response.WeatherStationActualET;
        }

        /// <summary>
        /// Same date-range pattern as the actual and force lists, reading WeatherStationUsedETs,
        /// which may be null.
        /// </summary>
        public async Task<List<WeatherStationUsedET>> GetUsedETList(int weatherStationId, DateTime start, DateTime end)
        {
            var service = ServiceHelper.GetService<IWeatherStationService>(false);
            WeatherStationRequest request = new WeatherStationRequest();
            request.Id = weatherStationId;
            request.StartPeriod = start;
            request.EndPeriod = end;

            WeatherStationResponse response = null;
            response = await ExecuteAsync(service, (client) => { return client.GetUsedET(request); });
            Uncompress(response);
            if (response == null)
            {
                return null;
            }
            return response.WeatherStationUsedETs;
        }

        /// <summary>
        /// Returns the single station from GetTodayETs and puts today's force and actual ET on
        /// CompelledET and ActualET.
        /// </summary>
        public async Task<WeatherStation> GetTodayETs(int wsId)
        {
            double? actualET = null;
            double? compelledET = null;
            var service = ServiceHelper.GetService<IWeatherStationService>(false);
            WeatherStationRequest request = new WeatherStationRequest();
            request.Id = wsId;

            WeatherStationResponse weatherStationResponse = null;
            weatherStationResponse = await ExecuteAsync(service, (client) => { return client.GetTodayETs(request); });
            Uncompress(weatherStationResponse);
            if (weatherStationResponse == null)
            {
                return null;
            }
            // Both early returns come before the property assignments, so CompelledET and ActualET
            // change only when exactly one station comes back.
            if (weatherStationResponse.WeatherStations == null || weatherStationResponse.WeatherStations.Count != 1)
            {
                return null;
            }
            if (weatherStationResponse.WeatherStationForceETs != null && weatherStationResponse.WeatherStationForceETs.Count > 0)
            {
                compelledET = weatherStationResponse.WeatherStationForceETs[0].Value;
            }
            if (weatherStationResponse.WeatherStationActualET != null)
            {
                actualET = weatherStationResponse.WeatherStationActualET.ET;
            }
            // Either value stays null when its source is absent. For example, a response with no
            // force ETs but an actual ET of 4.2 gives CompelledET null and ActualET 4.2.
            CompelledET = compelledET;
            ActualET = actualET;
            return weatherStationResponse.WeatherStations[0];
        }

        /// <summary>
        /// calcDate goes out as StartPeriod. NaN is returned when no actual ET comes back, and
        /// callers must test it with double.IsNaN, since NaN never compares equal to itself.
        /// </summary>
        public async Task<double> FinalizeET(int wsId, DateTime calcDate)
        {
            var service = ServiceHelper.GetService<IWeatherStationService>(false);
            WeatherStationRequest request = new WeatherStationRequest();
            request.Id = wsId;
            request.StartPeriod = calcDate;

            WeatherStationResponse response = null;
            response = await ExecuteAsync(service, (client) => { return client.FinalizeET(request); });
            Uncompress(response);
            if (response == null || response.WeatherStationActualET == null)
            {
                return double.NaN;
            }
            return response.WeatherStationActualET.ET;
        }

        /// <summary>
        /// Copied from the GetWeatherStations response, and only when that call finds stations.
        /// </summary>
        public Project Project { get; set; }

        /// <summary>
        /// Set with Project by GetWeatherStations, and only on success.
        /// </summary>
        public List<LookupData> UsersLookup { get; set; }

        /// <summary>
        /// Written by Sample when it gets a response; GetNextSample returns its date without
        /// touching this property.
        /// </summary>
        public DateTime NextSample { get; set; }
        /// <summary>
        /// Does nothing for a null response or a missing ZipData. Otherwise each zipped payload is
        /// deserialized into its matching typed property, which replaces any value already there.
        /// </summary>
        internal static void Uncompress(WeatherStationResponse response)
        {
            if (response == null || response.ZipData == null)
            {
                return;
            }
            // Each key is read as a ZipDataType value. A key that matches none of the cases is
            // skipped without error, so its payload never reaches the response.
            foreach (int dataType in response.ZipData.Keys)
            {
                byte[] data = response.ZipData[dataType];
                switch (dataType)
                {
                    case (int)ZipDataType.FieldList:
                        response.FieldList = Common.Utilities.Deserialize<List<IntValidationList>>(data);
                        break;
                    case (int)ZipDataType.GroupsHeaders:
                        response.GroupsHeaders = Common.Utilities.Deserialize<List<GroupHeader>>(data);
                        break;
                    case (int)ZipDataType.LookupDataList:
                        response.LookupDataList = Common.Utilities.Deserialize<List<LookupData>>(data);
                        break;
                    case (int)ZipDataType.SearchStrings:
                        response.SearchStrings = Common.Utilities.Deserialize<Dictionary<int, string>>(data);
                        break;
                    case (int)ZipDataType.UsedByOperDomain:
                        response.UsedByOperDomain = Common.Utilities.Deserialize<List<LookupData>>(data);
                        break;
                    case (int)ZipDataType.UsersLookup:
                        response.UsersLookup = Common.Utilities.Deserialize<List<LookupData>>(data);
                        break;
                    case (int)ZipDataType.ValidationList:
                        response.ValidationList = Common.Utilities.Deserialize<List<NameAccessValidationList>>(data);
                        break;
                    case (int)ZipDataType.WeatherStationActualETs:
                        response.WeatherStationActualETs = Common.Utilities.Deserialize<List<WeatherStationET>>(data);
                        break;
                    case (int)ZipDataType.WeatherStationForceETs:
                        response.WeatherStationForceETs = Common.Utilities.Deserialize<List<WeatherStationForceET>>(data);
                        break;
                    case (int)ZipDataType.WeatherStations:
                        // This overwrites any uncompressed WeatherStations list, so a zipped
                        // station list always takes precedence over the plain one.
                        response.WeatherStations = Common.Utilities.Deserialize<List<WeatherStation>>(data);
                        break;
                    case (int)ZipDataType.WeatherStationUsedETs:
                        response.WeatherStationUsedETs = Common.Utilities.Deserialize<List<WeatherStationUsedET>>(data);
                        break;
                }
            }
        }

        #region get next sample
        /// <summary>
        /// Calls GetNextSample directly and skips Uncompress. A null response gives
        /// DateTime.MinValue, and the NextSample property is left unchanged either way.
        /// </summary>
        public async Task<DateTime> GetNextSample(int id)
        {
            var service = ServiceHelper.GetService<IWeatherStationService>(false);
            WeatherStationRequest request = new WeatherStationRequest();
            request.Id = id;

            WeatherStationResponse response = null;
            response = await ExecuteAsync(service, (client) => { return client.GetNextSample(request); });
            if (response == null)
            {
                return DateTime.MinValue;
            }
            return response.NextSample;
        }
        #endregion
    }
}
