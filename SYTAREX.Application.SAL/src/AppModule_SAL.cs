/*
 * Wraps the app-module service for the application layer. Each method resolves the service, builds
 * a fresh AppModuleRequest and runs the call through the base class's ExecuteAsync, then unpacks
 * the response's AppModules list. Reads send either no id or a single id to GetData. Writes put
 * the modules in DataList and call Update. No state is kept between calls.
 */
using System.Threading.Tasks;
using System.Collections.Generic;
using System;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Helper;

namespace SYTAREX.Application
{
    public class AppModule_SAL : CommonSAL<IAppModuleService>
    {
        /// <summary>
        /// Leaves the request's Id unset, so the service alone decides which modules come back. A
        /// null response or a null list gives null rather than an empty list.
        /// </summary>
        public async Task<List<AppModule>> Get()
        {
            var service = ServiceHelper.GetService<IAppModuleService>();
            AppModuleRequest request = new AppModuleRequest();
            AppModuleResponse response = null;
            
            response = await ExecuteAsync(service, async (s) => await s.GetData(request));
            if (response == null || response.AppModules == null) return null;

            return response.AppModules;
        }

        public async Task<AppModule> Get(int id)
        {
            var service = ServiceHelper.GetService<IAppModuleService>();
            AppModuleRequest request = new AppModuleRequest();
            request.Id = id;
            AppModuleResponse response = null;

            response = await ExecuteAsync(service, async (s) => await s.GetData(request));
            // Anything other than exactly one module counts as not found: zero matches and two
            // matches both return null.
            if (response == null || response.AppModules == null || response.AppModules.Count != 1) return null;

            return response.AppModules[0];
        }

        /// <summary>
        /// Sends one module as a single-item update list and returns the first module in the
        /// response. A null response, or one without modules, returns null.
        /// </summary>
        public async Task<AppModule> Save(AppModule appModule)
        {
            // A null module fails here, before any service is resolved or called.
            if (appModule == null)
                throw new ArgumentNullException("appModule");

            var service = ServiceHelper.GetService<IAppModuleService>();
            AppModuleRequest request = new AppModuleRequest();
            request.DataList = new List<AppModule>() { appModule };
            AppModuleResponse response = null;

            response = await ExecuteAsync(service, async (s) => await s.Update(request));
            if (response == null || response.AppModules == null || response.AppModules.Count == 0) return null;

            return response.AppModules[0];
        }

        /// <summary>
        /// Sends the whole list in one Update request, since the caller's list object is assigned
        /// as DataList. Only a null response maps to null. Unlike the single-item save, an empty or
        /// null AppModules list in the response is returned as it is.
        /// </summary>
        public async Task<List<AppModule>> Save(List<AppModule> appModules)
        {
            if (appModules == null)
                throw new ArgumentNullException("appModules");

            var service = ServiceHelper.GetService<IAppModuleService>();
            AppModuleRequest request = new AppModuleRequest();
            request.DataList = appModules;
            AppModuleResponse response = null;

            response = await ExecuteAsync(service, async (s) => await s.Update(request));
            if (response == null) return null;

            return response.AppModules;
        }
    }
}
