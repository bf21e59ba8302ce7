/*
 * Replaces the name and description of event groups with localized text from the IccDictionary
 * resources, looked up by keys built from each group's IccId. The list overload skips groups whose
 * IccId is null or not positive. The single-group overload passes the id straight through. Both
 * end in the three-argument overload, which does the lookups and assignments.
 */
using SYTAREX.Domain;
using System.Collections.Generic;
using System.Text;
using System.Resources;
using SYTAREX.Resources;

namespace SYTAREX.Application
{
    public class EventGroupBL
    {
        public enum Columns
        {
            None = 0x00000,
            Name = 0x00001,
            Description = 0x00002,
            IccId = 0x00003
        }

        public enum FilterId
        {
            All = 0x00000
        }

        /// <summary>
        /// Event group codes (EventGroup.SytarexId); each group gathers one range of
        /// EventTypeBL.EventCode.
        /// </summary>
        public enum GroupCode
        {
        }

        public static string[] RuntimeProperties = new string[] {};

        public static void Translate(IList<EventGroup> eventGroups)
        {
            // A null list is ignored rather than rejected.
            if (eventGroups == null)
            {
                return;
            }
            ResourceManager rm = IccDictionary.ResourceManager;

            foreach (var eg in eventGroups)
            {
                var id = eg.IccId ?? 0;
                if (id <= 0) continue;
                Translate(rm, id, eg);
            }
        }

        /// <summary>
        /// Unlike the list overload, nothing is skipped here, so a null IccId becomes 0 and keys
        /// ending in _0 are looked up.
        /// </summary>
        public static void Translate(EventGroup eg)
        {
            ResourceManager rm = IccDictionary.ResourceManager;
            var id = eg.IccId ?? 0;

            Translate(rm, id, eg);
        }

        /// <summary>
        /// For iccId 12 the keys are EventGroup_12 and EventGroupDesc_12; GetString uses the
        /// current UI culture.
        /// </summary>
        public static void Translate(ResourceManager rm, int iccId, EventGroup eg)
        {

            var id1 = string.Format("EventGroup_{0}", iccId); ;
            var eventGroupString = rm.GetString(id1);

            var id2 = string.Format("EventGroupDesc_{0}", iccId); ;
            var eventGroupString1 = rm.GetString(id2);

            // A missing, empty or whitespace resource keeps the group's existing Name or
            // Description instead of blanking it.
            if (!string.IsNullOrWhiteSpace(eventGroupString))
            {
                eg.Name = eventGroupString;
            }
            if (!string.IsNullOrWhiteSpace(eventGroupString1))
            {
                eg.Description = eventGroupString1;
            }

        }


    }
}
