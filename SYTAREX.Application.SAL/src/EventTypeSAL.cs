/*
 * Gives the application layer typed access to the event type service. Each public method gets an
 * IEventTypeService, builds an EventTypeRequest with a single selection option or a DataList to
 * save, sends it through ExecuteAsync to GetData or Update, and decodes the reply with Uncompress
 * before picking out one property. Uncompress turns the entries of the response's ZipData map into
 * the EventTypes, FieldList, LookupDataList and ValidationList properties, so reading any of these
 * before it runs may see null. A missing response or property becomes a null result. The only
 * explicit throws are the null-argument checks in the two Save overloads.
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
    /// Business class for EventType 
    /// </summary>
    public class EventTypeSAL : CommonSAL<IEventTypeService>
    {
        #region Public Methods


        /// <summary>
        /// Besides forwarding filters and sortFields unchanged, this request also fills Callback
        /// from CallbackId. The other requests built in this class leave Callback unset.
        /// </summary>
        public async Task<List<EventType>> GetEventTypes(List<int> filters = null, List<int> sortFields = null)
        {
            IEventTypeService s = ServiceHelper.GetService<IEventTypeService>(false);

            EventTypeRequest request = new EventTypeRequest
            {
                Filters = filters,
                SortFields = sortFields,
                Callback = CallbackId,
            };

            EventTypeResponse response = await ExecuteAsync(s, (IEventTypeService ser) => ser.GetData(request));

            // Decoding happens before EventTypes is read, since the list may exist only as a
            // ZipData entry until this call.
            Uncompress(response);

            return ((response == null || response.EventTypes == null) ? null : response.EventTypes);
        }


        /// <summary>
        /// Get by id returns one specific item
        /// </summary>
        /// <params name="eventTypeId">the id for select by id.</params>
        public async Task<EventType> Get(int eventTypeId)
        {
            IEventTypeService s = ServiceHelper.GetService<IEventTypeService>(false);

            EventTypeRequest request = new EventTypeRequest
            {
                SelectById = eventTypeId
            };

            EventTypeResponse response = await ExecuteAsync(s, (IEventTypeService ser) => ser.GetData(request));

            Uncompress(response);

            // A result is returned only when the list holds exactly one type; zero or several
            // matches for eventTypeId yield null.
            return ((response == null || response.EventTypes == null || response.EventTypes.Count != 1) ? null : response.EventTypes[0]);
        }



        /// <summary>
        /// The ids go into SelectByIds unchanged. The returned list may hold fewer or more entries
        /// than ids, in whatever order the service sends them.
        /// </summary>
        public async Task<List<EventType>> Get(List<int> ids)
        {
            IEventTypeService s = ServiceHelper.GetService<IEventTypeService>(false);

            EventTypeRequest request = new EventTypeRequest
            {
                SelectByIds = ids
            };

            EventTypeResponse response = await ExecuteAsync(s, (IEventTypeService ser) => ser.GetData(request));

            Uncompress(response);

            return ((response == null || response.EventTypes == null) ? null : response.EventTypes);
        }
        /// <summary>
        /// Requests validation data through JustValidationList and returns ValidationList once
        /// Uncompress has filled it.
        /// </summary>
        public async Task<List<EventTypeValidationList>> GetValidationList()
        {
            IEventTypeService s = ServiceHelper.GetService<IEventTypeService>(false);

            EventTypeRequest request = new EventTypeRequest
            {
                JustValidationList = true
            };

            EventTypeResponse response = await ExecuteAsync(s, (IEventTypeService ser) => ser.GetData(request));

            Uncompress(response);

            return ((response == null || response.ValidationList == null) ? null : response.ValidationList);
        }

        /// <summary>
        /// Save the given event type
        /// Handles inserts and updates on a single transaction
        /// </summary>
        /// <params name="eventType"></params>
        /// <returns>saved Event Type</returns>
        public async Task<EventType> Save(EventType eventType)
        {
            // Rejecting null before fetching the service means no request is built or sent for a
            // missing argument.
            if (eventType == null)
            {
                throw new ArgumentNullException("eventType");
            }

            IEventTypeService s = ServiceHelper.GetService<IEventTypeService>(false);

            // Wrapping the one type in a list lets this overload share the list-based Update
            // request with Save(List<EventType>).
            EventTypeRequest request = new EventTypeRequest
            {
                DataList = new List<EventType> { eventType }
            };

            EventTypeResponse response = await ExecuteAsync(s, (IEventTypeService ser) => ser.Update(request));

            Uncompress(response);

            // The returned value is the service's copy, not the argument passed in, and any count
            // other than one gives null.
            return ((response == null || response.EventTypes == null || response.EventTypes.Count != 1) ? null : response.EventTypes[0]);
        }

        /// <summary>
        /// Saves the given event types
        /// Handles inserts and updates on a single transaction
        /// </summary>
        /// <params name="eventTypes"></params>
        /// <returns>saved event Types</returns>
        public async Task<List<EventType>> Save(List<EventType> eventTypes)
        {
            // Null is refused, but an empty list is not checked and reaches Update as an empty
            // DataList.
            if (eventTypes == null)
            {
                throw new ArgumentNullException("eventTypes");
            }

            IEventTypeService s = ServiceHelper.GetService<IEventTypeService>(false);

            EventTypeRequest request = new EventTypeRequest
            {
                DataList = eventTypes
            };

            EventTypeResponse response = await ExecuteAsync(s, (IEventTypeService ser) => ser.Update(request));

            Uncompress(response);

            return ((response == null || response.EventTypes == null) ? null : response.EventTypes);
        }

        /// <summary>
        /// GetLookup
        /// returns all possible options for lookup data
        /// </summary>
        public async Task<List<EventTypeLookupData>> GetLookup()
        {
            IEventTypeService s = ServiceHelper.GetService<IEventTypeService>(false);

            EventTypeRequest request = new EventTypeRequest
            {
                JustLookup = true
            };

            // The lookup list is typed EventTypeLookupData, and Uncompress decodes the
            // LookupDataList entry into that same type, so the two must stay in step.
            EventTypeResponse response = await ExecuteAsync(s, (IEventTypeService ser) => ser.GetData(request));

            Uncompress(response);

            return ((response == null || response.LookupDataList == null) ? null : response.LookupDataList);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Takes the collection of compressed objects in the reponse and decompresses them all
        /// </summary>
        /// <params name="response"></params>
        internal static void Uncompress(EventTypeResponse response)
        {
            // Returns without changes when there is no response or no ZipData, leaving the
            // properties as the service set them.
            if (response == null || response.ZipData == null)
            {
                return;
            }

            //we iterate on this in case there are extra object in the map then the method needs for extensibility
            foreach (int objectId in response.ZipData.Keys)
            {
                // Keys are ints cast to ZippedDataId. A value matching none of the four cases
                // falls out of the switch with nothing assigned, and each matching key replaces
                // its property with the deserialized list.
                switch ((EventTypeResponse.ZippedDataId)objectId)
                {
                    case EventTypeResponse.ZippedDataId.EventTypes:
                        response.EventTypes = Utilities.Deserialize<List<EventType>>(response.ZipData[objectId]);
                        break;
                    case EventTypeResponse.ZippedDataId.FieldList:
                        response.FieldList = Utilities.Deserialize<List<IntValidationList>>(response.ZipData[objectId]);
                        break;
                    case EventTypeResponse.ZippedDataId.LookupDataList:
                        response.LookupDataList = Utilities.Deserialize<List<EventTypeLookupData>>(response.ZipData[objectId]);
                        break;
                    case EventTypeResponse.ZippedDataId.ValidationList:
                        response.ValidationList = Utilities.Deserialize<List<EventTypeValidationList>>(response.ZipData[objectId]);
                        break;
                }
            }
        }
        #endregion
    }
}
