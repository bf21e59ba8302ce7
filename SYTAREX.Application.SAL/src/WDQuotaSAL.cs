/*
 * Wraps the quota service for callers. Each public method gets a service instance, fills one
 * WDQuotaRequest with the selector for its query (filters, one id, a list of ids, a crop type and
 * year, or a lookup or validation-list flag), and runs it through the inherited ExecuteAsync. It
 * then passes the response to Uncompress before reading the result, because payloads can arrive as
 * serialized blobs in ZipData. A missing response or result list gives null rather than an
 * exception.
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
    public class WDQuotaSAL : CommonSAL<IWDQuotaService>
    {
        /// <summary>
        /// Sends filters and sortFields exactly as given, null included. Returns the deserialized
        /// list, which may be empty, or null when the response or its WDQuotas list is absent.
        /// </summary>
        public async Task<List<WDQuota>> GetQuota(List<int> filters = null, List<int> sortFields = null)
        {
            IWDQuotaService service = ServiceHelper.GetService<IWDQuotaService>(false);
            WDQuotaRequest request = new WDQuotaRequest()
            {
                Filters = filters,
                SortFields = sortFields,
            };
            WDQuotaResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));
            // Uncompress returns at once on a null response, so calling it before the null check
            // below is harmless. WDQuotas may only be filled here from ZipData, so it must run
            // before the check.
            Uncompress(response);
            if (response == null || response.WDQuotas == null)
                return null;
            return response.WDQuotas;
        }

        /// <summary>
        /// Looks up one quota by id. The result counts only when the service returns exactly one
        /// item, so zero matches and two matches both give null.
        /// </summary>
        public async Task<WDQuota> Get(int quotaId)
        {
            IWDQuotaService service = ServiceHelper.GetService<IWDQuotaService>(false);
            WDQuotaRequest request = new WDQuotaRequest()
            {
                SelectById = quotaId
            };
            WDQuotaResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.WDQuotas == null || response.WDQuotas.Count != 1)
                return null;
            return response.WDQuotas[0];
        }

        public async Task<List<WDQuota>> Get(List<int> ids)
        {
            IWDQuotaService service = ServiceHelper.GetService<IWDQuotaService>(false);
            WDQuotaRequest request = new WDQuotaRequest()
            {
                SelectByIds = ids,
            };
            WDQuotaResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.WDQuotas == null)
                return null;
            return response.WDQuotas;
        }

        /// <summary>
        /// Sets only JustValidationList and reads only ValidationList from the reply. Any quota
        /// list in the same reply is ignored.
        /// </summary>
        public async Task<List<NameAccessValidationList>> GetValidationList()
        {
            IWDQuotaService service = ServiceHelper.GetService<IWDQuotaService>(false);
            WDQuotaRequest request = new WDQuotaRequest()
            {
                JustValidationList = true
            };
            WDQuotaResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.ValidationList == null)
                return null;
            return response.ValidationList;
        }

        /// <summary>
        /// Sends the quota as a one-item DataList to Update. Returns the single quota sent back, or
        /// null when the reply holds anything other than exactly one item.
        /// </summary>
        public async Task<WDQuota> Save(WDQuota ws)
        {
            if (ws == null)
                throw new ArgumentNullException("quota");
            IWDQuotaService service = ServiceHelper.GetService<IWDQuotaService>(false);
            WDQuotaRequest request = new WDQuotaRequest()
            {
                DataList = new List<WDQuota> { ws }
            };
            WDQuotaResponse response = null;
            response = await ExecuteAsync(service, s => s.Update(request));
            Uncompress(response);
            if (response == null || response.WDQuotas == null || response.WDQuotas.Count != 1)
                return null;
            return response.WDQuotas[0];
        }

        /// <summary>
        /// Sends the whole list to Update in one request, and an empty list is still sent. The
        /// returned list comes from the service reply, not from the input, so its count and order
        /// are whatever the service sent.
        /// </summary>
        public async Task<List<WDQuota>> Save(List<WDQuota> quotas)
        {
            if (quotas == null)
                throw new ArgumentNullException("quota");
            IWDQuotaService service = ServiceHelper.GetService<IWDQuotaService>(false);
            WDQuotaRequest request = new WDQuotaRequest()
            {
                DataList = quotas
            };
            WDQuotaResponse response = null;
            response = await ExecuteAsync(service, s => s.Update(request));
            Uncompress(response);
            if (response == null || response.WDQuotas == null)
                return null;
            return response.WDQuotas;
        }

        /// <summary>
        /// Sets only JustLookup and reads only LookupDataList from the reply.
        /// </summary>
        public async Task<List<LookupData>> GetLookup()
        {
            IWDQuotaService service = ServiceHelper.GetService<IWDQuotaService>(false);
            WDQuotaRequest request = new WDQuotaRequest()
            {
                JustLookup = true
            };
            WDQuotaResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.LookupDataList == null)
                return null;
            return response.LookupDataList;
        }


        /// <summary>
        /// Turns each ZipData entry into its typed property: key 2 fills WDQuotas, 5 fills
        /// FieldList, 7 fills LookupDataList and 10 fills ValidationList, and any other key is
        /// skipped. Each deserialized value replaces what the property held. For example, a reply
        /// with keys 2 and 7 gets both WDQuotas and LookupDataList set from their blobs.
        /// </summary>
        internal static void Uncompress(WDQuotaResponse response)
        {
            // When there is no ZipData, the response properties are left untouched.
            if (response == null || response.ZipData == null)
                return;

            foreach (int code in response.ZipData.Keys)
            {
                switch (code)
                {
                    case 2:
                        response.WDQuotas = Utilities.Deserialize<List<WDQuota>>(response.ZipData[code]);
                        break;
                    case 5:
                        response.FieldList = Utilities.Deserialize<List<IntValidationList>>(response.ZipData[code]);
                        break;
                    case 7:
                        response.LookupDataList = Utilities.Deserialize<List<LookupData>>(response.ZipData[code]);
                        break;
                    case 10:
                        response.ValidationList = Utilities.Deserialize<List<NameAccessValidationList>>(response.ZipData[code]);
                        break;
                }
            }
        }

        /// <summary>
        /// Selects by crop type and year together. Neither value is checked here, so 0 is sent as
        /// is.
        /// </summary>
        public async Task<List<WDQuota>> GetQuotaForCropType(int cropTypeId, int year)
        {
            IWDQuotaService service = ServiceHelper.GetService<IWDQuotaService>(false);
            WDQuotaRequest request = new WDQuotaRequest()
            {
                SelectByCropTypeId = cropTypeId,
                SelectYear = year
            };
            WDQuotaResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.WDQuotas == null)
                return null;
            return response.WDQuotas;
        }
    }
}
