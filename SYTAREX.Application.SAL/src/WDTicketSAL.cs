/*
 * Wraps the ticket service for the application layer. Each public method resolves an
 * IWDTicketService and fills one WDTicketRequest with the selector or flag for that call. It then
 * runs GetData or Update through the inherited ExecuteAsync. Every reply goes through Uncompress
 * before its properties are read, and a missing reply or list comes back as null rather than as an
 * exception.
 */
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Service.Helper;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using IRRinetServer.Interfaces;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SYTAREX.Application
{
    public class WDTicketSAL : CommonSAL<IWDTicketService>
    {
        /// <summary>
        /// Both arguments go into the request unchanged, so null means no filters or sort fields
        /// are sent. Returns null, not an empty list, when the reply or its ticket list is absent.
        /// </summary>
        public async Task<List<WDTicket>> GetTicket(List<int> filters = null, List<int> sortFields = null)
        {
            var wSAL = ServiceHelper.GetService<IWDTicketService>(false);
            var request = new WDTicketRequest();
            request.Filters = filters;
            request.SortFields = sortFields;
            WDTicketResponse response = null;
            response = await ExecuteAsync<WDTicketResponse>(wSAL, s => s.GetData(request));
            // Runs before the null check because Uncompress is what fills WDTickets from ZipData;
            // checking first could see no list and return null for a reply that carried one.
            Uncompress(response);
            if (response == null || response.WDTickets == null)
                return null;

            return response.WDTickets;
        }

        /// <summary>
        /// Fetches one ticket by id. Any reply other than exactly one ticket gives null, for
        /// example zero tickets for an unknown id, or two.
        /// </summary>
        public async Task<WDTicket> Get(int ticketId)
        {
            var wSAL = ServiceHelper.GetService<IWDTicketService>(false);
            var request = new WDTicketRequest();
            request.SelectById = ticketId;
            WDTicketResponse response = null;
            response = await ExecuteAsync<WDTicketResponse>(wSAL, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.WDTickets == null || response.WDTickets.Count != 1)
                return null;

            return response.WDTickets[0];
        }

        /// <summary>
        /// The id list is passed as is, and the reply list is returned without checking that its
        /// count or order matches the ids asked for.
        /// </summary>
        public async Task<List<WDTicket>> Get(List<int> ids)
        {
            var wSAL = ServiceHelper.GetService<IWDTicketService>(false);
            var request = new WDTicketRequest();
            request.SelectByIds = ids;
            WDTicketResponse response = null;
            response = await ExecuteAsync<WDTicketResponse>(wSAL, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.WDTickets == null)
                return null;

            return response.WDTickets;
        }

        /// <summary>
        /// JustValidationList asks only for validation data, so only ValidationList is read from
        /// the reply.
        /// </summary>
        public async Task<List<NameAccessValidationList>> GetValidationList()
        {
            var wSAL = ServiceHelper.GetService<IWDTicketService>(false);
            var request = new WDTicketRequest();
            request.JustValidationList = true;
            WDTicketResponse response = null;
            response = await ExecuteAsync<WDTicketResponse>(wSAL, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.ValidationList == null)
                return null;

            return response.ValidationList;
        }

        /// <summary>
        /// A null ticket throws before the service is resolved. Otherwise the ticket is wrapped in
        /// a one-item DataList and sent to Update, and the saved ticket is returned only when the
        /// reply holds exactly one.
        /// </summary>
        public async Task<WDTicket> Save(WDTicket ws)
        {
            if (ws == null)
                throw new ArgumentNullException("ticket");
            var wSAL = ServiceHelper.GetService<IWDTicketService>(false);
            var request = new WDTicketRequest();
            request.DataList = new List<WDTicket> { ws };
            WDTicketResponse response = null;
            response = await ExecuteAsync<WDTicketResponse>(wSAL, s => s.Update(request));
            Uncompress(response);
            if (response == null || response.WDTickets == null || response.WDTickets.Count != 1)
                return null;

            return response.WDTickets[0];
        }

        /// <summary>
        /// Sends the whole list in one Update call and returns the reply's list, or null when it is
        /// absent.
        /// </summary>
        public async Task<List<WDTicket>> Save(List<WDTicket> tickets)
        {
            if (tickets == null)
                throw new ArgumentNullException("ticket");
            var wSAL = ServiceHelper.GetService<IWDTicketService>(false);
            var request = new WDTicketRequest();
            request.DataList = tickets;
            WDTicketResponse response = null;
            response = await ExecuteAsync<WDTicketResponse>(wSAL, s => s.Update(request));
            Uncompress(response);
            if (response == null || response.WDTickets == null)
                return null;

            return response.WDTickets;
        }

        /// <summary>
        /// Same pattern as GetValidationList, but uses JustLookup and reads LookupDataList.
        /// </summary>
        public async Task<List<LookupData>> GetLookup()
        {
            var wSAL = ServiceHelper.GetService<IWDTicketService>(false);
            var request = new WDTicketRequest();
            request.JustLookup = true;
            WDTicketResponse response = null;
            response = await ExecuteAsync<WDTicketResponse>(wSAL, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.LookupDataList == null)
                return null;

            return response.LookupDataList;
        }

        /// <summary>
        /// Matches each ZipData key to an eZipDataIndexes entry and replaces the matching response
        /// property with the deserialized value. Keys that match no case are skipped. A null
        /// response or null ZipData leaves everything unchanged.
        /// </summary>
        internal static void Uncompress(WDTicketResponse response)
        {
            if (response == null || response.ZipData == null)
                return;

            foreach (var key in response.ZipData.Keys)
            {
                switch (key)
                {
                    case (int)WDTicketResponse.eZipDataIndexes.WDTickets:
                        response.WDTickets = Utilities.Deserialize<List<WDTicket>>(response.ZipData[key]);
                        break;
                    case (int)WDTicketResponse.eZipDataIndexes.FieldList:
                        response.FieldList = Utilities.Deserialize<List<IntValidationList>>(response.ZipData[key]);
                        break;
                    case (int)WDTicketResponse.eZipDataIndexes.LookupDataList:
                        response.LookupDataList = Utilities.Deserialize<List<LookupData>>(response.ZipData[key]);
                        break;
                    case (int)WDTicketResponse.eZipDataIndexes.ValidationList:
                        response.ValidationList = Utilities.Deserialize<List<NameAccessValidationList>>(response.ZipData[key]);
                        break;
                }
            }
        }
    }
}
