/*
 * Reads the single defaults-id record and triggers the building of default data, each through the
 * inherited ExecuteAsync with a service resolved via ServiceHelper.
 */
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Service.Helper;
using SYTAREX.Service.Interfaces;
using System;
using System.Threading.Tasks;

namespace SYTAREX.Application
{
    public class DefaultSAL : CommonSAL<IDefaultsIdService>
    {
        /// <summary>
        /// Returns the record only when the service returns exactly one; an empty list or two
        /// records both yield null.
        /// </summary>
        public async Task<DefaultsId> Get()
        {
            IDefaultsIdService service = ServiceHelper.GetService<IDefaultsIdService>();
            var defaultsResponse = await ExecuteAsync(service, (IDefaultsIdService s) =>
            {
                return s.GetData();
            });

            if (defaultsResponse == null || defaultsResponse.Count != 1)
                return null;

            return defaultsResponse[0];

        }

        /// <summary>
        /// Resolves IDefaultDataService, not the class's own service type, and discards the call's
        /// result.
        /// </summary>
        public async Task BuildDefaults()
        {
            IDefaultDataService service = ServiceHelper.GetService<IDefaultDataService>();

            await ExecuteAsync(service, (IDefaultDataService s) =>
            {
                return s.BuildDefaultData();
            });

        }
    }
}
