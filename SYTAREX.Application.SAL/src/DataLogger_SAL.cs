/*
 * Wraps a data logger service for the application layer: each method resolves the service through
 * ServiceHelper, fills a request object and runs the service call through the inherited
 * ExecuteAsync. The read methods share one GetData call and differ only in which request flag they
 * raise and which response list they return: DataLoggers for the plain query, FieldList for the
 * internal-number queries. Event methods build a separate event request that carries an event
 * kind, and they hand the service's result back unchanged. A null response becomes null, or -1 for
 * the total count, rather than an exception.
 */
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Service.Helper;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SYTAREX.Application
{
    public class DataLogger_SAL : CommonSAL<IDataLoggerService>
    {
        /// <summary>
        /// Only the field unit filter is set and no Just flag is raised; a missing response and a
        /// missing DataLoggers list both give null, so callers cannot tell the two apart.
        /// </summary>
        public async Task<List<IDataLogger>> GetByFieldUnitId(int fieldUnitId)
        {
            IDataLoggerService service = ServiceHelper.GetService<IDataLoggerService>();
            DataLoggerRequest request = new DataLoggerRequest();
            request.SelectFieldUnitId = fieldUnitId;

            DataLoggerResponse response = null;
            response = await ExecuteAsync<DataLoggerResponse>(service, (IDataLoggerService s) =>
            {
                return s.GetData(request);
            });

            if (response == null || response.DataLoggers == null)
                return null;

            return response.DataLoggers;
        }

        /// <summary>
        /// Same GetData call as GetByFieldUnitId, but with JustAnalogInputInternalNumbers raised;
        /// the answer is read from FieldList instead of DataLoggers.
        /// </summary>
        public async Task<List<IntValidationList>> GetAnalogInputInternalNumbers(int fieldUnitId)
        {
            IDataLoggerService service = ServiceHelper.GetService<IDataLoggerService>();
            DataLoggerRequest request = new DataLoggerRequest();
            request.SelectFieldUnitId = fieldUnitId;
            request.JustAnalogInputInternalNumbers = true;

            DataLoggerResponse response = null;
            response = await ExecuteAsync<DataLoggerResponse>(service, (IDataLoggerService s) =>
            {
                return s.GetData(request);
            });

            if (response == null || response.FieldList == null)
                return null;

            return response.FieldList;
        }

        /// <summary>
        /// Meter variant of the same pattern: only JustMeterInternalNumbers is raised, and a
        /// missing response or FieldList gives null.
        /// </summary>
        public async Task<List<IntValidationList>> GetMeterInternalNumbers(int fieldUnitId)
        {
            IDataLoggerService service = ServiceHelper.GetService<IDataLoggerService>();
            DataLoggerRequest request = new DataLoggerRequest();
            request.SelectFieldUnitId = fieldUnitId;
            request.JustMeterInternalNumbers = true;

            DataLoggerResponse response = null;
            response = await ExecuteAsync<DataLoggerResponse>(service, (IDataLoggerService s) =>
            {
                return s.GetData(request);
            });

            if (response == null || response.FieldList == null)
                return null;

            return response.FieldList;

        }

        /// <summary>
        /// Sensor variant: JustSensorInternalNumbers is the only flag set, and the result comes
        /// from FieldList.
        /// </summary>
        public async Task<List<IntValidationList>> GetSensorInternalNumbers(int fieldUnitId)
        {
            IDataLoggerService service = ServiceHelper.GetService<IDataLoggerService>();
            DataLoggerRequest request = new DataLoggerRequest();
            request.SelectFieldUnitId = fieldUnitId;
            request.JustSensorInternalNumbers = true;

            DataLoggerResponse response = null;
            response = await ExecuteAsync<DataLoggerResponse>(service, (IDataLoggerService s) =>
            {
                return s.GetData(request);
            });

            if (response == null || response.FieldList == null)
                return null;

            return response.FieldList;
        }

        /// <summary>
        /// Virtual analog input variant: JustVirtualAIInternalNumbers is raised, and the answer is
        /// read from FieldList.
        /// </summary>
        public async Task<List<IntValidationList>> GetVirtualAIInternalNumbers(int fieldUnitId)
        {
            IDataLoggerService service = ServiceHelper.GetService<IDataLoggerService>();
            DataLoggerRequest request = new DataLoggerRequest();
            request.SelectFieldUnitId = fieldUnitId;
            request.JustVirtualAIInternalNumbers = true;

            DataLoggerResponse response = null;
            response = await ExecuteAsync<DataLoggerResponse>(service, (IDataLoggerService s) =>
            {
                return s.GetData(request);
            });

            if (response == null || response.FieldList == null)
                return null;

            return response.FieldList;
        }

        /// <summary>
        /// Virtual meter variant: JustVirtualMeterInternalNumbers is raised, and null is returned
        /// when FieldList is absent.
        /// </summary>
        public async Task<List<IntValidationList>> GetVirtualMeterInternalNumbers(int fieldUnitId)
        {
            IDataLoggerService service = ServiceHelper.GetService<IDataLoggerService>();
            DataLoggerRequest request = new DataLoggerRequest();
            request.SelectFieldUnitId = fieldUnitId;
            request.JustVirtualMeterInternalNumbers = true;

            DataLoggerResponse response = null;
            response = await ExecuteAsync<DataLoggerResponse>(service, (IDataLoggerService s) =>
            {
                return s.GetData(request);
            });

            if (response == null || response.FieldList == null)
                return null;

            return response.FieldList;
        }

        /// <summary>
        /// Sends the caller's record list as DataLoggerRecords in one request; the response is
        /// awaited but discarded, so nothing from the service's answer reaches the caller.
        /// </summary>
        public async Task UpdateReportMeterRecords(List<DataLoggerData> records)
        {
            IDataLoggerService service = ServiceHelper.GetService<IDataLoggerService>();

            DataLoggerRequest request = new DataLoggerRequest();
            request.DataLoggerRecords = records;

            // Assigned on this instance before ExecuteAsync runs the update; it is still five
            // minutes after the method returns.
            Timeout = TimeSpan.FromMinutes(5);

            await ExecuteAsync<DataLoggerResponse>(service, (IDataLoggerService s) =>
            {
                return s.UpdateReportMeterRecords(request);
            });
        }

        /// <summary>
        /// Asks the service to sample the given field unit; like UpdateReportMeterRecords, it
        /// returns nothing from the response.
        /// </summary>
        public async Task Sample(int fieldUnitId)
        {
            IDataLoggerService service = ServiceHelper.GetService<IDataLoggerService>();
            DataLoggerRequest request = new DataLoggerRequest();
            request.SelectFieldUnitId = fieldUnitId;

            await ExecuteAsync<DataLoggerResponse>(service, (IDataLoggerService s) =>
            {
                return s.Sample(request);
            });
        }
        /// <summary>
        /// Reports an AlmostFull event for a field unit at the given time; the request carries
        /// FieldUnitId rather than Id or Value, and the service's EntityDomainData is returned as
        /// is.
        /// </summary>
        public async Task<EntityDomainData> HandleAlmostFullEvent(int fieldUnitId, DateTime eventTime)
        {
            IDataLoggerService service = ServiceHelper.GetService<IDataLoggerService>();
            DataLoggerEventRequest request = new DataLoggerEventRequest();
            request.FieldUnitId = fieldUnitId;
            request.Time = eventTime;
            request.EventType = SYTAREX.Domain.DataLogger.DataLoggerEvent.AlmostFull;

            return await ExecuteAsync<EntityDomainData>(service, (IDataLoggerService s) =>
            {
                return s.HandleEvent(request);
            });
        }

        /// <summary>
        /// Reports a ValueChanged event keyed by entity id and type rather than by field unit, e.g.
        /// id 12 with value 3.5 at eventTime; FieldUnitId is not set here.
        /// </summary>
        public async Task<EntityDomainData> HandleValueChangedEvent(int id, float value, DateTime eventTime, IccEntityType type)
        {
            IDataLoggerService service = ServiceHelper.GetService<IDataLoggerService>();
            DataLoggerEventRequest request = new DataLoggerEventRequest();
            request.Id = id;
            request.Value = value;
            request.Time = eventTime;
            request.EventType = SYTAREX.Domain.DataLogger.DataLoggerEvent.ValueChanged;
            request.Type = type;

            return await ExecuteAsync<EntityDomainData>(service, (IDataLoggerService s) =>
            {
                return s.HandleEvent(request);
            });
        }

        /// <summary>
        /// Returns TotalDataLoggers from the response, or -1 when the response is null, so a real
        /// count of zero stays distinct from no answer.
        /// </summary>
        public async Task<int> GetTotalDataLoggersAsync(int fieldUnitId)
        {
            IDataLoggerService service = ServiceHelper.GetService<IDataLoggerService>();

            DataLoggerRequest request = new DataLoggerRequest();
            request.SelectFieldUnitId = fieldUnitId;

            DataLoggerResponse response = null;

            response = await ExecuteAsync<DataLoggerResponse>(service, (IDataLoggerService s) =>
            {

                return s.GetTotalDataLoggersAsync(request);
            });

            if (response == null)
                return -1;

            return response.TotalDataLoggers;
        }
    }
}
