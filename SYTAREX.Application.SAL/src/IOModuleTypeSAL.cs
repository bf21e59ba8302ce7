/*
 * Fetches all IO module types from the service, with a blocking wrapper that waits on a
 * thread-pool task running the async fetch.
 */
using SYTAREX.Common;
using SYTAREX.Service.Helper;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SYTAREX.Application
{
    public class IOModuleTypeSAL : CommonSAL<IIOModuleTypeService>
    {
        /// <summary>
        /// Wait blocks the calling thread until GetAll finishes and wraps any exception in an
        /// AggregateException.
        /// </summary>
        public List<Domain.IOModuleType> GetAllSync()
        {
            List<Domain.IOModuleType> data = null;
            Task.Run(async () =>
            {
                data = await GetAll();
            }).Wait();
            return data;
        }

        public async Task<List<Domain.IOModuleType>> GetAll()
        {
            IIOModuleTypeService service = ServiceHelper.GetService<IIOModuleTypeService>();
            var response = await ExecuteAsync(service, (IIOModuleTypeService s) =>
            {
                return s.GetData();
            });

            // Null and non-null responses both come back exactly as the service returned them.
            if (response == null)
                return null;

            return response;
        }
    }
}
