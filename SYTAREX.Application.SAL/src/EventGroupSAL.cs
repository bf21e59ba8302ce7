/*
 * Wraps calls to the event group service for the application layer. Each public method obtains an
 * IEventGroupService, fills an EventGroupRequest with the one option it needs, runs GetData or
 * Update through the inherited ExecuteAsync, and then calls Uncompress on the response. Uncompress
 * moves any payloads held in the response's ZipData map into the matching typed properties, so
 * each method reads its result only after that step. Reads and saves differ only in the request
 * fields they set and the response property they return. When the response or that property is
 * missing, they return null instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Service.Helper;
using SYTAREX.Domain;
using SYTAREX.Common;

namespace SYTAREX.Application
{
    /// <summary>
    /// Business class for EventGroup 
    /// </summary>
    public class EventGroupSAL : CommonSAL<IEventGroupService>
    {
        #region Public Methods

        /// <summary>
        /// Passes filters and sortFields through unchanged; both default to null, and the request
        /// is sent with those nulls as they are. Returns the EventGroups list of the decoded
        /// response, or null when the response or the list is absent.
        /// </summary>
        public async Task<List<EventGroup>> GetEventGroups(List<int> filters = null, List<int> sortFields = null)
        {
            IEventGroupService s = ServiceHelper.GetService<IEventGroupService>(false);

            EventGroupRequest request = new EventGroupRequest
            {
                Filters = filters,
                SortFields = sortFields,
            };

            // The request is captured by the lambda, so ExecuteAsync is handed both the service s
            // and the call to make on it.
            EventGroupResponse response = await ExecuteAsync(s, (IEventGroupService ser) => ser.GetData(request));

            // Must run before the return below, because the list may arrive only as a ZipData
            // entry, in which case EventGroups stays null until it is deserialized here.
            Uncompress(response);

            return ((response == null || response.EventGroups == null) ? null : response.EventGroups);
        }


        /// <summary>
        /// Get by id returns one specific item
        /// </summary>
        /// <params name="eventGroupId">the id for select by id.</params>
        public async Task<EventGroup> Get(int eventGroupId)
        {
            IEventGroupService s = ServiceHelper.GetService<IEventGroupService>(false);

            EventGroupRequest request = new EventGroupRequest
            {
                SelectById = eventGroupId
            };

            EventGroupResponse response = await ExecuteAsync(s, (IEventGroupService ser) => ser.GetData(request));

            Uncompress(response);

            // Only an answer of exactly one item counts. If the service returns zero items, or for
            // example two for this one id, the caller gets null, just as for a missing response.
            return ((response == null || response.EventGroups == null || response.EventGroups.Count != 1) ? null : response.EventGroups[0]);
        }



        /// <summary>
        /// Selects several groups in one request. The ids list goes into SelectByIds as given, and
        /// the returned list is passed back without checking its length against ids.
        /// </summary>
        public async Task<List<EventGroup>> Get(List<int> ids)
        {
            IEventGroupService s = ServiceHelper.GetService<IEventGroupService>(false);

            EventGroupRequest request = new EventGroupRequest
            {
                SelectByIds = ids
            };

            EventGroupResponse response = await ExecuteAsync(s, (IEventGroupService ser) => ser.GetData(request));

            Uncompress(response);

            return ((response == null || response.EventGroups == null) ? null : response.EventGroups);
        }
        /// <summary>
        /// Asks only for validation data by setting JustValidationList; the result is read from
        /// ValidationList, which Uncompress fills from its ValidationList entry.
        /// </summary>
        public async Task<List<EventGroupValidationList>> GetValidationList()
        {
            IEventGroupService s = ServiceHelper.GetService<IEventGroupService>(false);

            EventGroupRequest request = new EventGroupRequest
            {
                JustValidationList = true
            };

            EventGroupResponse response = await ExecuteAsync(s, (IEventGroupService ser) => ser.GetData(request));

            Uncompress(response);

            return ((response == null || response.ValidationList == null) ? null : response.ValidationList);
        }

        /// <summary>
        /// Save the given event group
        /// Handles inserts and updates on a single transaction
        /// </summary>
        /// <params name="eventGroup"></params>
        /// <returns>saved Event Group</returns>
        public async Task<EventGroup> Save(EventGroup eventGroup)
        {
            // The check happens before any service lookup, so a null argument fails with
            // ArgumentNullException and no request is built or sent.
            if (eventGroup == null)
            {
                throw new ArgumentNullException("eventGroup");
            }

            IEventGroupService s = ServiceHelper.GetService<IEventGroupService>(false);

            // A single group is sent as a one-element DataList, so both Save overloads use the
            // same list-based Update request.
            EventGroupRequest request = new EventGroupRequest
            {
                DataList = new List<EventGroup> { eventGroup }
            };

            EventGroupResponse response = await ExecuteAsync(s, (IEventGroupService ser) => ser.Update(request));

            Uncompress(response);

            // The saved group is taken from the response, not from the argument, and is null
            // unless the service returned exactly one group.
            return ((response == null || response.EventGroups == null || response.EventGroups.Count != 1) ? null : response.EventGroups[0]);
        }

        /// <summary>
        /// Saves the given event groups
        /// Handles inserts and updates on a single transaction
        /// </summary>
        /// <params name="eventGroups"></params>
        /// <returns>saved event Groups</returns>
        public async Task<List<EventGroup>> Save(List<EventGroup> eventGroups)
        {
            // Only a null list is rejected; an empty list is still sent to Update as an empty
            // DataList.
            if (eventGroups == null)
            {
                throw new ArgumentNullException("eventGroups");
            }

            IEventGroupService s = ServiceHelper.GetService<IEventGroupService>(false);

            EventGroupRequest request = new EventGroupRequest
            {
                DataList = eventGroups
            };

            EventGroupResponse response = await ExecuteAsync(s, (IEventGroupService ser) => ser.Update(request));

            Uncompress(response);

            return ((response == null || response.EventGroups == null) ? null : response.EventGroups);
        }

        /// <summary>
        /// GetLookup
        /// returns all possible options for lookup data
        /// </summary>
        public async Task<List<LookupData>> GetLookup()
        {
            IEventGroupService s = ServiceHelper.GetService<IEventGroupService>(false);

            EventGroupRequest request = new EventGroupRequest
            {
                JustLookup = true
            };

            // Lookup options are requested through JustLookup and come back as LookupData items in
            // LookupDataList once decoded.
            EventGroupResponse response = await ExecuteAsync(s, (IEventGroupService ser) => ser.GetData(request));

            Uncompress(response);

            return ((response == null || response.LookupDataList == null) ? null : response.LookupDataList);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Takes the collection of compressed objects in the reponse and decompresses them all
        /// </summary>
        /// <params name="response"></params>
        internal static void Uncompress(EventGroupResponse response)
        {
            // With no response or no ZipData there is nothing to decode, and the properties keep
            // whatever values the service set directly.
            if (response == null || response.ZipData == null)
            {
                return;
            }

            //we iterate on this in case there are extra object in the map then the method needs for extensibility
            foreach (int objectId in response.ZipData.Keys)
            {
                // Each int key is cast to ZippedDataId, and a key that matches none of the cases
                // is skipped because the switch has no default. Each matching key overwrites its
                // property with the deserialized payload. For example, a key equal to
                // ZippedDataId.EventGroups replaces EventGroups with a List<EventGroup>.
                switch ((EventGroupResponse.ZippedDataId)objectId)
                {
                    case EventGroupResponse.ZippedDataId.EventGroups:
                        response.EventGroups = Utilities.Deserialize<List<EventGroup>>(response.ZipData[objectId]);
                        break;
                    case EventGroupResponse.ZippedDataId.FieldList:
                        response.FieldList = Utilities.Deserialize<List<IntValidationList>>(response.ZipData[objectId]);
                        break;
                    case EventGroupResponse.ZippedDataId.GroupsHeaders:
                        response.GroupsHeaders = Utilities.Deserialize<List<GroupHeader>>(response.ZipData[objectId]);
                        break;
                    case EventGroupResponse.ZippedDataId.LookupDataList:
                        response.LookupDataList = Utilities.Deserialize<List<LookupData>>(response.ZipData[objectId]);
                        break;
                    case EventGroupResponse.ZippedDataId.SearchStrings:
                        response.SearchStrings = Utilities.Deserialize<Dictionary<int, string>>(response.ZipData[objectId]);
                        break;
                    case EventGroupResponse.ZippedDataId.ValidationList:
                        response.ValidationList = Utilities.Deserialize<List<EventGroupValidationList>>(response.ZipData[objectId]);
                        break;
                }
            }
        }
        #endregion
    }
}
