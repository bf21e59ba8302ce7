/*
 * Builds event log records and stores them through the event log service, and keeps a lookup of
 * event groups keyed by code. CreateEventLog applies defaults first, then overwrites the type,
 * element, start time and JSON-serialized data. AddEvent attaches the current user's id when one
 * is logged in, then writes the record. EventGroupFactory needs CreateEventGroups called before
 * SetEventGroup, since that call builds the lookup SetEventGroup reads and stores the list it
 * appends to.
 */
using System.Threading.Tasks;
using SYTAREX.Domain;
using SYTAREX.Application.Validation;
using System.Collections.Generic;
using System;
using SYTAREX.Resources;
using SYTAREX.Common;

namespace SYTAREX.Application.Factories
{
	[System.ComponentModel.Composition.Export]
	public class EventLogFactory
    {
        static public EventLog CreateEventLog(EventTypeBL.EventCode eventType, IccEntityType? elementType, int? elementId, DateTime? startTime, Dictionary<string, object> data)
        {
            EventLog e = new EventLog();
            // Defaults run first so LogTime gets the current UTC time; the later lines replace the
            // other defaults, so passing null leaves Element and ElementType null rather than 0.
            SetDefault(e);
            e.EventType = (int)eventType;
            e.ElementType = (int?)elementType;
            e.Element = elementId;
            e.StartTime = startTime;
            e.Data = XmlHelper.SerializeToJavaJson(data);

            return e;
        }

        static public EventLog CreateEventLog(EventTypeBL.EventCode eventType)
        {
            // Shortcut for events tied to no element: element fields become null and the start
            // time is the current UTC time.
            return CreateEventLog(eventType, null, null, DateTime.UtcNow, null);
        }

        static public void CopyFromOther(EventLog sourceEntity, EventLog entity)
        {
        }
        static public void SetDefault(EventLog e)
        {
            e.Element = 0;
            e.ElementType = 0;
            e.EventType = 0;
            e.Data = string.Empty;
            e.LogTime = DateTime.UtcNow;
        }
        static public async Task AddEvent(EventTypeBL.EventCode eventType)
        {
            await AddEvent(CreateEventLog(eventType));
        }
        static public async Task AddEvent(EventLog eventLog)
        {
            EventLogSAL logSAL = new EventLogSAL();

            // A null record is ignored and nothing is written.
            if (eventLog == null)
                return;

            // The user id goes to EventLogBL.SetData under key "U" only for a logged-in user with
            // a positive id.
            if (UserBL.CurrUser != null && UserBL.CurrUser.Id > 0)
            {
                EventLogBL.SetData(eventLog, "U", UserBL.CurrUser.Id, true);
            }
            await logSAL.AddEventLog(eventLog);
        }

    }
    [System.ComponentModel.Composition.Export]
	public class EventGroupFactory
	{
        Dictionary<EventGroupBL.GroupCode, EventGroup> dicGroups = null;
		List<EventGroup> eventGroups;
		public EventGroup CreateEventGroup()
		{
			EventGroup eg = new EventGroup();

			SetDefault(eg);

			return eg;
		}
		public void CopyFromOther(EventGroup sourceEntity, EventGroup entity)
		{
		}
		public void SetDefault(EventGroup eg)
		{
			eg.Name = string.Empty;
			eg.Description = string.Empty;
			eg.IccId = 0;
		}

		public EventGroup CreateEventGroup(ValidationEventGroups validationList)
		{
			EventGroup eg = new EventGroup();

			SetDefault(eg, validationList);

			return eg;
		}

		public void SetDefault(EventGroup et, ValidationEventGroups validationList)
		{
			SetDefault(et);
		}

        /// <summary>
        /// Rebuilds the code lookup from the given list and keeps that list, so groups added later
        /// go into the caller's list. A repeated IccId throws when added to the dictionary.
        /// </summary>
        public void CreateEventGroups(List<EventGroup> eventGroups)
        {
            this.eventGroups = eventGroups;
			dicGroups = new Dictionary<EventGroupBL.GroupCode, EventGroup>();
            foreach (EventGroup g in eventGroups)
			{
                dicGroups.Add((EventGroupBL.GroupCode)g.IccId, g);
			}
        }

        private void SetEventGroup(EventGroupBL.GroupCode code, string name, string desc)
        {
            EventGroup g;
            // A code missing from the lookup gets a new group appended to the stored list; a found
            // group is updated in place.
            if (!dicGroups.TryGetValue(code, out g))
            {
                g = new EventGroup();
                g.IccId = (int)code;
                eventGroups.Add(g);
            }
		    g.Name = name;
			g.Description = desc;
		}
    }
}
