/*
 * Client-side wrapper that builds a DriverRequest for one driver type, sends it to
 * IDriverService.GetData through the inherited ExecuteAsync, and returns one field of the
 * DriverResponse. Each call gets its service from ServiceHelper, and a missing response or field
 * gives null rather than an exception.
 */
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.External.WeatherStation;
using SYTAREX.Service.Helper;
using SYTAREX.Service.Interfaces;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SYTAREX.Application
{
    public class DriverSAL : CommonSAL<IDriverService>
    {
        public async Task<List<LookupDataGuid>> GetLookup(Driver.DriverType driverType)
        {
            IDriverService service = ServiceHelper.GetService<IDriverService>();
            DriverRequest request = new DriverRequest();

            request.SelectDriverType = driverType;
            // With JustLookup set, the result is read from LookupDataList, not from Driver.
            request.JustLookup = true;

            DriverResponse processedResponse = null;

            processedResponse = await ExecuteAsync(service, s => s.GetData(request));

            if (processedResponse == null || processedResponse.LookupDataList == null)
                return null;

            return processedResponse.LookupDataList;
        }

        public async Task<IDriverData> GetDriver(Driver.DriverType driverType, Guid guid)
        {
            IDriverService service = ServiceHelper.GetService<IDriverService>();
            DriverRequest request = new DriverRequest();

            // Both the id and the type are sent; a response without Driver gives null instead of
            // failing.
            request.DriverId = guid;
            request.SelectDriverType = driverType;

            DriverResponse response = null;

            response = await ExecuteAsync(service, s => s.GetData(request));

            if (response == null || response.Driver == null)
                return null;

            return response.Driver;
        }
    }
}
