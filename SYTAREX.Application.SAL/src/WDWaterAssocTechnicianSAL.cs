/*
 * Gives application code typed access to the water-association technician service. Every public
 * method gets an IWDWaterAssocTechnicianService from ServiceHelper and fills a
 * WDWaterAssocTechnicianRequest with selectors or flags. It then runs GetData, Update or
 * GetWaterAssocTechniciansData through the inherited ExecuteAsync and passes the response to
 * Uncompress before reading any result. Uncompress is the shared step that turns the keyed ZipData
 * blobs into the response's typed properties, so a result read before it runs may still be null.
 * Each method turns a missing response or missing property into a null return rather than an empty
 * list, so callers must check for null.
 */
using SYTAREX.Common;
using SYTAREX.Service.Helper;
using SYTAREX.Service.Interfaces;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;

namespace SYTAREX.Application
{
    /// <summary>
    /// Declares no fields; each call builds a fresh request and fetches the service anew, so the
    /// methods can be called in any order.
    /// </summary>
    public class WDWaterAssocTechnicianSAL : CommonSAL<IWDWaterAssocTechnicianService>
    {
        /// <summary>
        /// Both lists are passed through unchanged and either may be null; no selector is set, so
        /// which rows come back is left to the service's GetData.
        /// </summary>
        public async Task<List<WDWaterAssocTechnician>> GetWaterAssocTechnician(List<int> filters = null, List<int> sortFields = null)
        {
            IWDWaterAssocTechnicianService s = ServiceHelper.GetService<IWDWaterAssocTechnicianService>();

            WDWaterAssocTechnicianRequest request = new WDWaterAssocTechnicianRequest()
            {
                Filters = filters,
                SortFields = sortFields
            };

            WDWaterAssocTechnicianResponse response = null;
            // The call is wrapped in a lambda so ExecuteAsync, inherited from CommonSAL, performs
            // GetData on the service; a null result is handled by the checks below rather than
            // thrown.
            response = await ExecuteAsync<WDWaterAssocTechnicianResponse>(s, new Func<IWDWaterAssocTechnicianService, Task<WDWaterAssocTechnicianResponse>>((service) => service.GetData(request)));

            // Must run before the null check below, since the technician list may arrive only as a
            // blob under ZipData key 2 and stays null until it is deserialized.
            Uncompress(response);

            if (response == null || response.WDWaterAssocTechnicians == null)
                return null;

            return response.WDWaterAssocTechnicians;
        }


        /// <summary>
        /// Single-record lookup that returns the one match; it returns null both when nothing
        /// matches and when the list holds more than one item, so a count of 0 or 2 gives the same
        /// result.
        /// </summary>
        public async Task<WDWaterAssocTechnician> Get(int id)
        {
            IWDWaterAssocTechnicianService s = ServiceHelper.GetService<IWDWaterAssocTechnicianService>();
            WDWaterAssocTechnicianRequest request = new WDWaterAssocTechnicianRequest()
            {
                SelectById = id
            };

            WDWaterAssocTechnicianResponse response = null;
            response = await ExecuteAsync<WDWaterAssocTechnicianResponse>(s, new Func<IWDWaterAssocTechnicianService, Task<WDWaterAssocTechnicianResponse>>((service) => service.GetData(request)));
            Uncompress(response);

            if (response == null || response.WDWaterAssocTechnicians == null || response.WDWaterAssocTechnicians.Count != 1)
                return null;

            return response.WDWaterAssocTechnicians[0];
        }

        /// <summary>
        /// Uses the same selector as GetTechniciansId but calls GetData, and returns full
        /// technician records instead of ids.
        /// </summary>
        public async Task<List<WDWaterAssocTechnician>> GetByWaterAssocId(int waterAssocId)
        {
            IWDWaterAssocTechnicianService s = ServiceHelper.GetService<IWDWaterAssocTechnicianService>();
            WDWaterAssocTechnicianRequest request = new WDWaterAssocTechnicianRequest()
            {
                SelectByWDWaterAssocId = waterAssocId
            };

            WDWaterAssocTechnicianResponse response = null;
            response = await ExecuteAsync<WDWaterAssocTechnicianResponse>(s, new Func<IWDWaterAssocTechnicianService, Task<WDWaterAssocTechnicianResponse>>((service) => service.GetData(request)));
            Uncompress(response);

            if (response == null || response.WDWaterAssocTechnicians == null)
                return null;

            return response.WDWaterAssocTechnicians;
        }

        /// <summary>
        /// Returns the list as the service sends it; nothing here checks that its length or order
        /// matches ids.
        /// </summary>
        public async Task<List<WDWaterAssocTechnician>> Get(List<int> ids)
        {
            IWDWaterAssocTechnicianService s = ServiceHelper.GetService<IWDWaterAssocTechnicianService>();
            WDWaterAssocTechnicianRequest request = new WDWaterAssocTechnicianRequest()
            {
                SelectByIds = ids
            };

            WDWaterAssocTechnicianResponse response = null;
            response = await ExecuteAsync<WDWaterAssocTechnicianResponse>(s, new Func<IWDWaterAssocTechnicianService, Task<WDWaterAssocTechnicianResponse>>((service) => service.GetData(request)));

            Uncompress(response);

            if (response == null || response.WDWaterAssocTechnicians == null)
                return null;

            return response.WDWaterAssocTechnicians;
        }

        /// <summary>
        /// Sets JustValidationList alongside the association id and reads only ValidationList,
        /// which Uncompress fills from ZipData key 10; any technician list in the same response is
        /// ignored.
        /// </summary>
        public async Task<List<NameAccessValidationList>> GetValidationList(int waterAssocId)
        {
            IWDWaterAssocTechnicianService s = ServiceHelper.GetService<IWDWaterAssocTechnicianService>();
            WDWaterAssocTechnicianRequest request = new WDWaterAssocTechnicianRequest()
            {
                SelectByWDWaterAssocId = waterAssocId,
                JustValidationList = true
            };

            WDWaterAssocTechnicianResponse response = null;
            response = await ExecuteAsync<WDWaterAssocTechnicianResponse>(s, new Func<IWDWaterAssocTechnicianService, Task<WDWaterAssocTechnicianResponse>>((service) => service.GetData(request)));

            Uncompress(response);

            if (response == null || response.ValidationList == null)
                return null;

            return response.ValidationList;
        }

        /// <summary>
        /// Wraps the one record in a DataList and sends it through Update; the returned record is
        /// used only when the response holds exactly one item, otherwise the result is null.
        /// </summary>
        public async Task<WDWaterAssocTechnician> Save(WDWaterAssocTechnician ws)
        {
            if (ws == null)
                throw new ArgumentNullException("waterAssoc");

            IWDWaterAssocTechnicianService s = ServiceHelper.GetService<IWDWaterAssocTechnicianService>();
            WDWaterAssocTechnicianRequest request = new WDWaterAssocTechnicianRequest()
            {
                DataList = new List<WDWaterAssocTechnician>() { ws }
            };

            WDWaterAssocTechnicianResponse response = null;
            response = await ExecuteAsync<WDWaterAssocTechnicianResponse>(s, new Func<IWDWaterAssocTechnicianService, Task<WDWaterAssocTechnicianResponse>>((service) => service.Update(request)));

            Uncompress(response);

            if (response == null || response.WDWaterAssocTechnicians == null || response.WDWaterAssocTechnicians.Count != 1)
                return null;

            return response.WDWaterAssocTechnicians[0];
        }

        /// <summary>
        /// Batch form of Save: the caller's list becomes DataList as is, and only null is rejected,
        /// not an empty list.
        /// </summary>
        public async Task<List<WDWaterAssocTechnician>> Save(List<WDWaterAssocTechnician> waterAssocTechnicians)
        {
            if (waterAssocTechnicians == null)
                throw new ArgumentNullException("waterAssocTechnician");

            IWDWaterAssocTechnicianService s = ServiceHelper.GetService<IWDWaterAssocTechnicianService>();
            WDWaterAssocTechnicianRequest request = new WDWaterAssocTechnicianRequest()
            {
                DataList = waterAssocTechnicians
            };

            WDWaterAssocTechnicianResponse response = null;
            response = await ExecuteAsync<WDWaterAssocTechnicianResponse>(s, new Func<IWDWaterAssocTechnicianService, Task<WDWaterAssocTechnicianResponse>>((service) => service.Update(request)));

            Uncompress(response);

            // A null result from Update surfaces as a null return, not as an exception.
            if (response == null || response.WDWaterAssocTechnicians == null)
                return null;

            return response.WDWaterAssocTechnicians;
        }

        /// <summary>
        /// Overwrites typed properties from ZipData, where each key picks both the target property
        /// and the type to deserialize; for example, key 12 yields a List&lt;int&gt; into IdsList,
        /// and key 14 yields a Dictionary&lt;int, List&lt;int&gt;&gt; into IdsListById. Keys not in
        /// the switch are skipped without error, and a property whose key is absent keeps whatever
        /// value the response already held.
        /// </summary>
        internal static void Uncompress(WDWaterAssocTechnicianResponse response)
        {
            // When ZipData is missing, the response is used as received, with its properties left
            // as the service filled them.
            if (response == null || response.ZipData == null)
                return;
            foreach (int propType in response.ZipData.Keys)
            {
                switch (propType)
                {
                    case 2:
                        response.WDWaterAssocTechnicians = Utilities.Deserialize<List<WDWaterAssocTechnician>>(response.ZipData[propType]);
                        break;

                    case 5:
                        response.FieldList = Utilities.Deserialize<List<IntValidationList>>(response.ZipData[propType]);
                        break;
                    case 7:
                        response.LookupDataList = Utilities.Deserialize<List<LookupData>>(response.ZipData[propType]);
                        break;

                    case 10:
                        response.ValidationList = Utilities.Deserialize<List<NameAccessValidationList>>(response.ZipData[propType]);
                        break;

                    case 8:
                        response.SearchStrings = Utilities.Deserialize<Dictionary<int, string>>(response.ZipData[propType]);
                        break;

                    case 12:
                        response.IdsList = Utilities.Deserialize<List<int>>(response.ZipData[propType]);
                        break;

                    case 14:
                        response.IdsListById = Utilities.Deserialize<Dictionary<int, List<int>>>(response.ZipData[propType]);
                        break;
                }
            }
        }
        /// <summary>
        /// Sends only the JustLookup flag, with no selector, and reads LookupDataList, which is
        /// filled from ZipData key 7.
        /// </summary>
        public async Task<List<LookupData>> GetLookup()
        {
            IWDWaterAssocTechnicianService s = ServiceHelper.GetService<IWDWaterAssocTechnicianService>();
            WDWaterAssocTechnicianRequest request = new WDWaterAssocTechnicianRequest()
            {
                JustLookup = true
            };

            WDWaterAssocTechnicianResponse response = null;
            response = await ExecuteAsync<WDWaterAssocTechnicianResponse>(s, new Func<IWDWaterAssocTechnicianService, Task<WDWaterAssocTechnicianResponse>>((service) => service.GetData(request)));

            Uncompress(response);

            if (response == null || response.LookupDataList == null)
                return null;

            return response.LookupDataList;
        }

        /// <summary>
        /// Calls GetWaterAssocTechniciansData rather than GetData and reads only IdsList (ZipData
        /// key 12), so the result is plain ints, not records.
        /// </summary>
        public async Task<List<int>> GetTechniciansId(int wdWaterAssocId)
        {
            IWDWaterAssocTechnicianService s = ServiceHelper.GetService<IWDWaterAssocTechnicianService>();
            WDWaterAssocTechnicianRequest request = new WDWaterAssocTechnicianRequest()
            {
                SelectByWDWaterAssocId = wdWaterAssocId
            };

            WDWaterAssocTechnicianResponse response = null;
            response = await ExecuteAsync<WDWaterAssocTechnicianResponse>(s, new Func<IWDWaterAssocTechnicianService, Task<WDWaterAssocTechnicianResponse>>((service) => service.GetWaterAssocTechniciansData(request)));

            Uncompress(response);

            if (response == null || response.IdsList == null)
                return null;

            return response.IdsList;
        }

        /// <summary>
        /// Sends a request with no selector set to the same service call as GetTechniciansId, and
        /// reads IdsListById (ZipData key 14), a dictionary of int keys to id lists, instead of
        /// IdsList.
        /// </summary>
        public async Task<Dictionary<int, List<int>>> GetTechniciansIdByWaterAssocs()
        {
            IWDWaterAssocTechnicianService s = ServiceHelper.GetService<IWDWaterAssocTechnicianService>();
            WDWaterAssocTechnicianRequest request = new WDWaterAssocTechnicianRequest();

            WDWaterAssocTechnicianResponse response = null;
            response = await ExecuteAsync<WDWaterAssocTechnicianResponse>(s, new Func<IWDWaterAssocTechnicianService, Task<WDWaterAssocTechnicianResponse>>((service) => service.GetWaterAssocTechniciansData(request)));

            Uncompress(response);

            // A response that carries only IdsList, without key 14, returns null here.
            if (response == null || response.IdsListById == null)
                return null;

            return response.IdsListById;
        }

    }
}
