/*
 * Reads and saves units through the unit service: each call fills a UnitRequest with a selector or
 * a data list, runs it through ExecuteAsync and unpacks the response's ZipData into typed lists.
 * Uncompress has to run before Units is read, because the list may arrive only in packed form
 * under key 1. Single-item methods return null unless the response holds the expected list, and
 * GetAllSync blocks on GetAll.
 */
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Service.Helper;
using SYTAREX.Service.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SYTAREX.Application
{
    public class UnitSAL : CommonSAL<IUnitService>
    {
        /// <summary>
        /// Runs GetAll on the thread pool and blocks on Wait; exceptions arrive wrapped in an
        /// AggregateException.
        /// </summary>
        public List<Unit> GetAllSync()
        {
            List<Unit> data = null;
            Task.Run(async () =>
            {
                data = await GetAll().ConfigureAwait(false);
            }).Wait();
            return data;
        }

        /// <summary>
        /// No selector is set on the request; the result can still be null if neither Units nor
        /// ZipData key 1 was filled.
        /// </summary>
        public async Task<List<Unit>> GetAll()
        {
            IUnitService service = ServiceHelper.GetService<IUnitService>();

            UnitRequest request = new UnitRequest();

            var response = await ExecuteAsync(service, (IUnitService s) =>
            {
                return s.GetData(request);
            });

            if (response == null)
                return null;

            Uncompress(response);
            return response.Units;
        }

        public async Task<Unit> Get(int unitId)
        {
            IUnitService service = ServiceHelper.GetService<IUnitService>();

            UnitRequest request = new UnitRequest();

            request.SelectById = unitId;

            var response = await ExecuteAsync(service, (IUnitService s) =>
            {
                return s.GetData(request);
            });

            if (response == null)
                return null;

            Uncompress(response);
            // A response lacking both Units and ZipData key 1 yields null.
            if (response.Units == null)
                return null;
            // Takes the first unit when several come back, or null for an empty list.
            return response.Units.FirstOrDefault();
        }

        /// <summary>
        /// Filters through SelectByUnitType and returns whatever Units holds after unpacking,
        /// possibly null.
        /// </summary>
        public async Task<List<Unit>> GetByClass(int unitType)
        {
            IUnitService service = ServiceHelper.GetService<IUnitService>();

            UnitRequest request = new UnitRequest();

            request.SelectByUnitType = unitType;

            var response = await ExecuteAsync(service, (IUnitService s) =>
            {
                return s.GetData(request);
            });

            if (response == null)
                return null;

            Uncompress(response);
            return response.Units;
        }

        /// <summary>
        /// Wraps the one unit in a new list for Update and returns null unless exactly one unit
        /// comes back; a reply of two units yields null.
        /// </summary>
        public async Task<Unit> Save(Unit Unit)
        {
            if (Unit == null)
                throw new ArgumentNullException("Unit");

            IUnitService service = ServiceHelper.GetService<IUnitService>();

            UnitRequest request = new UnitRequest();

            request.DataList = new List<Unit>() { Unit };

            UnitResponse response = null;
            response = await ExecuteAsync(service, (IUnitService s) =>
            {
                return s.Update(request);
            });

            Uncompress(response);
            if (response == null || response.Units == null || response.Units.Count != 1)
                return null;

            return response.Units[0];
        }

        /// <summary>
        /// Passes the caller's own list object as DataList and returns the service's Units list,
        /// not the input.
        /// </summary>
        public async Task<List<Unit>> Save(List<Unit> Units)
        {
            if (Units == null)
                throw new ArgumentNullException("Units");

            IUnitService service = ServiceHelper.GetService<IUnitService>();

            UnitRequest request = new UnitRequest();

            request.DataList = Units;

            UnitResponse response = null;
            response = await ExecuteAsync(service, (IUnitService s) =>
            {
                return s.Update(request);
            });

            Uncompress(response);
            if (response == null || response.Units == null)
                return null;

            return response.Units;
        }

        /// <summary>
        /// Maps ZipData keys to response lists: 0 to FieldList, 1 to Units, 2 to LookupDataList and
        /// 5 to ValidationList. Other keys are ignored, and each unpacked list overwrites whatever
        /// the property held.
        /// </summary>
        internal static void Uncompress(UnitResponse response)
        {
            if (response == null || response.ZipData == null)
                return;
            foreach (int server in response.ZipData.Keys)
            {
                switch (server)
                {
                    case 0:
                        response.FieldList = Utilities.Deserialize<List<IntValidationList>>(response.ZipData[server]);
                        break;
                    case 1:
                        response.Units = Utilities.Deserialize<List<Unit>>(response.ZipData[server]);
                        break;
                    case 2:
                        response.LookupDataList = Utilities.Deserialize<List<LookupData>>(response.ZipData[server]);
                        break;
                    case 5:
                        response.ValidationList = Utilities.Deserialize<List<SYTAREX.Service.Interfaces.DataEntities.NameAccessValidationList>>(response.ZipData[server]);
                        break;
                }
            }
        }
    }
}
