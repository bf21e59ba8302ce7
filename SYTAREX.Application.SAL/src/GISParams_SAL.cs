/*
 * Reads and saves GISParam records through IGISService. Each method builds a GISRequest, sends it
 * with ExecuteAsync through a proxy from ServiceHelper, and unpacks the reply with Uncompress
 * before reading GISParams. Reads select by id, by user, or by user and entity type, and saves
 * send the items through Update. No state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;

using SYTAREX.Domain;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Helper;
using SYTAREX.Common;
using SYTAREX.Resources;
using System.ServiceModel.Description;

namespace SYTAREX.Application
{
    public class GISParams_SAL : CommonSAL<IGISService>
    {
        /// <summary>
        /// Sends a request with no selection fields set and returns the list the service sends
        /// back, or null.
        /// </summary>
        public async Task<List<GISParam>> Get()
        {
            IGISService proxy = ServiceHelper.GetService<IGISService>();

            GISRequest request = new GISRequest();
            GISResponse response = null;
            response = await ExecuteAsync(proxy, (s) => { return s.GetData(request); });
            Uncompress(response);
            return (response == null || response.GISParams == null) ? null : response.GISParams;
        }

        public async Task<List<GISParam>> GetByUser(int userId)
        {
            IGISService proxy = ServiceHelper.GetService<IGISService>();

            GISRequest request = new GISRequest();
            request.SelectUserId = userId;
            GISResponse response = null;
            response = await ExecuteAsync(proxy, (s) => { return s.GetData(request); });
            Uncompress(response);
            return (response == null || response.GISParams == null) ? null : response.GISParams;  
        }

        /// <summary>
        /// Sets both SelectUserId and EntityType. The result is null unless exactly one record
        /// comes back, so several matches for one user and type give null rather than the first.
        /// </summary>
        public async Task<GISParam> GetByUserAndEntityType(int userId, int entityType)
        {
            IGISService proxy = ServiceHelper.GetService<IGISService>();

            GISRequest request = new GISRequest();
            request.SelectUserId = userId;
            request.EntityType = entityType;
            GISResponse response = null;
            response = await ExecuteAsync(proxy, (s) => { return s.GetData(request); });
            Uncompress(response);
            return (response == null || response.GISParams == null || response.GISParams.Count != 1) ? null : response.GISParams[0];
        }


        /// <summary>
        /// Selects by Id and follows the same exactly-one rule as GetByUserAndEntityType.
        /// </summary>
        public async Task<GISParam> Get(int id)
        {
            IGISService proxy = ServiceHelper.GetService<IGISService>();

            GISRequest request = new GISRequest();
            request.Id = id;
            GISResponse response = null;
            response = await ExecuteAsync(proxy, (s) => { return s.GetData(request); });
            Uncompress(response);
            return (response == null || response.GISParams == null || response.GISParams.Count != 1) ? null : response.GISParams[0];
        }

        /// <summary>
        /// Wraps the item in a one-element DataList for Update. Unlike the single-item reads, which
        /// need exactly one result, this returns the first entry when the service sends back
        /// several.
        /// </summary>
        public async Task<GISParam> Save(GISParam gisParam)
        {
            if (gisParam == null)
                throw new ArgumentNullException("gisParam");

            IGISService proxy = ServiceHelper.GetService<IGISService>();

            GISRequest request = new GISRequest();
            request.DataList = new List<GISParam>() { gisParam };
            GISResponse response = null;
            response = await ExecuteAsync(proxy, (s) => { return s.Update(request); });
            Uncompress(response);
            // A null response, or a GISParams list that is null or empty after unpacking,
            // yields null.
            return (response == null || response.GISParams == null || response.GISParams.Count == 0) ? null : response.GISParams[0];
        }

        /// <summary>
        /// Sends the caller's list as it stands and returns response.GISParams even when that list
        /// is null.
        /// </summary>
        public async Task<List<GISParam>> Save(List<GISParam> gisParams)
        {
            if (gisParams == null)
                throw new ArgumentNullException("gisParams");
             
            IGISService proxy = ServiceHelper.GetService<IGISService>();

            GISRequest request = new GISRequest();
            request.DataList = gisParams;
            GISResponse response = null;
            response = await ExecuteAsync(proxy, (s) => { return s.Update(request); });
            Uncompress(response);
            return (response == null) ? null : response.GISParams;
        }

        /// <summary>
        /// Handles only ZipData key 0, which fills GISParams; other keys are ignored, and a null
        /// response or ZipData is left as it was.
        /// </summary>
        internal static void Uncompress(GISResponse response)
        {
            if (response == null || response.ZipData == null) return;
            foreach (int i in response.ZipData.Keys)
            {
                switch (i)
                {
                    case 0:
                        response.GISParams = Utilities.Deserialize<List<GISParam>>(response.ZipData[i]);
                        break;
                }
            }
        }

    }
}
