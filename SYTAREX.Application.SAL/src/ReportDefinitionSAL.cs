/*
 * Client-side access to the report definition service that also unpacks its replies. Each public
 * method fills a ReportDefinitionRequest that chooses the query, such as report type, single id,
 * id list, lookup only or user assignments. It awaits ExecuteAsync on GetData, Update or
 * SaveAssignments. Uncompress then moves any ZipData entries into typed properties before the
 * result is read. Nothing is cached on this object, so each call stands alone.
 */
using SYTAREX.Common;
using SYTAREX.Service.Helper;
using SYTAREX.Service.Interfaces;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SYTAREX.Application
{
    public class ReportDefinitionSAL : CommonSAL<IReportDefinitionService>
    {
        #region Sal Methods
        /// <summary>
        /// Selects definitions of one report type. Returns null when the response or its list is
        /// missing; an empty list comes back as is.
        /// </summary>
        public async Task<List<Domain.ReportDefinition>> GetReportDefinitions(Domain.ReportDefinition.ReportTypes reportType)
        {
            var service = ServiceHelper.GetService<IReportDefinitionService>();
            var request = new ReportDefinitionRequest()
            {
                ReportType = reportType
            };
            var response = await this.ExecuteAsync<ReportDefinitionResponse>
                (service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.ReportDefintions == null)
                return null;
            return response.ReportDefintions;
        }
        /// <summary>
        /// Returns a definition only when exactly one comes back for SelectById. Zero or several
        /// results give null.
        /// </summary>
        public async Task<Domain.ReportDefinition> Get(int reportDefinitionId)
        {
            var service = ServiceHelper.GetService<IReportDefinitionService>();
            var request = new ReportDefinitionRequest()
            {
                SelectById = reportDefinitionId
            };
            var response = await this.ExecuteAsync<ReportDefinitionResponse>
            (service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.ReportDefintions == null || response.ReportDefintions.Count != 1)
                return null;
            return response.ReportDefintions[0];
        }
        /// <summary>
        /// Passes the id list unchanged as SelectByIds and returns whatever list the service sends.
        /// It is not checked against the number of ids asked for.
        /// </summary>
        public async Task<List<Domain.ReportDefinition>> Get(List<int> ids)
        {
            var service = ServiceHelper.GetService<IReportDefinitionService>();
            var request = new ReportDefinitionRequest()
            {
                SelectByIds = ids
            };
            var response = await this.ExecuteAsync<ReportDefinitionResponse>
            (service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.ReportDefintions == null)
                return null;
            return response.ReportDefintions;
        }

        /// <summary>
        /// Wraps the definition in a one-element DataList for Update. It returns the single saved
        /// definition, or null if the reply does not hold exactly one.
        /// </summary>
        public async Task<Domain.ReportDefinition> Save(Domain.ReportDefinition reportDefinition)
        {
            if (reportDefinition == null)
                throw new ArgumentNullException("reportDefintion");
            var service = ServiceHelper.GetService<IReportDefinitionService>();
            var request = new ReportDefinitionRequest()
            {
                DataList = new List<Domain.ReportDefinition>() { reportDefinition }
            };
            var response = await this.ExecuteAsync<ReportDefinitionResponse>
            (service, s => s.Update(request));
            Uncompress(response);
            if (response == null || response.ReportDefintions == null || response.ReportDefintions.Count != 1)
                return null;
            return response.ReportDefintions[0];
        }
        /// <summary>
        /// fromField is forwarded as FromField on the request. The returned list is whatever Update
        /// sends back, not the input list.
        /// </summary>
        public async Task<List<Domain.ReportDefinition>> Save(List<Domain.ReportDefinition> reportDefinitions, bool fromField = false)
        {
            if (reportDefinitions == null)
                throw new ArgumentNullException("reportDefinitions");
            var service = ServiceHelper.GetService<IReportDefinitionService>();
            var request = new ReportDefinitionRequest()
            {
                DataList = reportDefinitions,
                FromField = fromField
            };
            var response = await this.ExecuteAsync<ReportDefinitionResponse>
            (service, s => s.Update(request));
            Uncompress(response);
            if (response == null || response.ReportDefintions == null)
                return null;
            return response.ReportDefintions;
        }

        /// <summary>
        /// JustLookup asks GetData for the lookup list alone.
        /// </summary>
        public async Task<List<LookupData>> GetLookup()
        {
            var service = ServiceHelper.GetService<IReportDefinitionService>();
            var request = new ReportDefinitionRequest()
            {
                JustLookup = true
            };

            var response = await this.ExecuteAsync<ReportDefinitionResponse>
                (service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.LookupDataList == null)
                return null;
            return response.LookupDataList;
        }
        /// <summary>
        /// Sends the report id together with the GetUserReportDefinitionAssignment flag through
        /// GetData. The result comes from ReportDeinitionUserAssignments rather than the definition
        /// list.
        /// </summary>
        public async Task<List<Domain.ReportDefinitionUser>> GetAssignedUsers(int reportId)
        {
            var service = ServiceHelper.GetService<IReportDefinitionService>();
            var request = new ReportDefinitionRequest()
            {
                SelectById = reportId,
                GetUserReportDefinitionAssignment = true
            };

            var response = await this.ExecuteAsync<ReportDefinitionResponse>
                (service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.ReportDeinitionUserAssignments == null)
                return null;
            return response.ReportDeinitionUserAssignments;
        }
        /// <summary>
        /// The request carries only the assignment list.
        /// </summary>
        public async Task<bool> SaveAssignedUsers(int reportId, List<Domain.ReportDefinitionUser> userReportDefinitionAssignments)
        {
            var service = ServiceHelper.GetService<IReportDefinitionService>();
            var request = new ReportDefinitionRequest()
            {
                UserReportAssignments = userReportDefinitionAssignments
            };

            // The response is discarded and not passed to Uncompress, so the method returns true
            // whenever this awaited call returns.
            await this.ExecuteAsync<ReportDefinitionResponse>
                (service, s => s.SaveAssignments(request));
            return true;
        }
        #endregion Sal Methods
        /// <summary>
        /// Key 0 fills LookupDataList, key 1 fills ReportDefintions and key 2 fills
        /// ReportDeinitionUserAssignments. Other keys are skipped, a filled key overwrites the
        /// earlier value, and a null response or ZipData makes this a no-op.
        /// </summary>
        internal static void Uncompress(ReportDefinitionResponse response)
        {
            if (response == null || response.ZipData == null)
                return;
            foreach (int key in response.ZipData.Keys)
            {
                switch (key)
                {
                    case 0:
                        response.LookupDataList = response.ZipData[key].Deserialize<List<LookupData>>();
                        break;
                    case 1:
                        response.ReportDefintions = response.ZipData[key].Deserialize<List<Domain.ReportDefinition>>();
                        break;
                    case 2:
                        response.ReportDeinitionUserAssignments = response.ZipData[key].Deserialize<List<Domain.ReportDefinitionUser>>();
                        break;
                }
            }

        }
    }
}
