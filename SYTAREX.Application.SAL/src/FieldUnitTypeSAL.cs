/*
 * Loads all field unit types from the service and unpacks them from the response's ZipData when
 * present. A blocking variant runs the async load on the thread pool.
 */
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Service.Helper;
using SYTAREX.Service.Interfaces;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SYTAREX.Application
{
    public class FieldUnitTypeSAL : CommonSAL<IFieldUnitTypeService>
    {
        /// <summary>
        /// Task.Run moves the await off the caller's context and Wait blocks until it ends; a
        /// failure inside GetAll surfaces from Wait as an AggregateException.
        /// </summary>
        public List<Domain.FieldUnitType> GetAllSync()
        {
            List<Domain.FieldUnitType> data = null;
            Task.Run(async () =>
            {
                data = await GetAll().ConfigureAwait(false);
            }).Wait();
            return data;
        }

        public async Task<List<Domain.FieldUnitType>> GetAll()
        {
            IFieldUnitTypeService service = ServiceHelper.GetService<IFieldUnitTypeService>();

            FieldUnitTypeRequest request = new FieldUnitTypeRequest();

            FieldUnitTypeResponse response = null;
            response = await ExecuteAsync(service, (IFieldUnitTypeService s) =>
            {
                return s.GetData(request);
            });

            // Placed before the null check because Uncompress tolerates a null response; a list
            // unpacked from ZipData key 0 replaces any FieldUnitTypes already set.
            Uncompress(response);
            if (response == null || response.FieldUnitTypes == null)
                return null;

            return response.FieldUnitTypes;
        }

        /// <summary>
        /// Unpacks ZipData entries by key: 0 holds the field unit type list and 1 the lookup data,
        /// and any other key is skipped.
        /// </summary>
        internal static void Uncompress(FieldUnitTypeResponse response)
        {
            if (response == null || response.ZipData == null)
                return;
            foreach (int server in response.ZipData.Keys)
            {
                switch (server)
                {
                    case 0:
                        response.FieldUnitTypes = Utilities.Deserialize<List<FieldUnitType>>(response.ZipData[server]);
                        break;
                    case 1:
                        response.LookupDataList = Utilities.Deserialize<List<LookupData>>(response.ZipData[server]);
                        break;
                }
            }
        }
    }
}
