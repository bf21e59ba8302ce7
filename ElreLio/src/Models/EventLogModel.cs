/*
 * Wraps one EventLog record for display and for links to other entities. The constructor turns the
 * record's UTC times into local text using the given offset. PrepareAllData must then run to fill
 * the cached display properties: text colour, CSS class, clear-alarm flag, event text and alarm
 * flag. Until it runs, those properties hold their defaults. Most helpers look up the event type
 * on their own, so each call repeats that lookup. StatusImage combines the acknowledge state,
 * IsAlarm and the record's stored clear-alarm flag into an icon key, which GetEntityLink passes on
 * together with Name and Desc.
 */
using System;
using System.Collections.Generic;
using SYTAREX.Domain;
using System.Threading.Tasks;
using SYTAREX.Application;
using System.Web;

namespace ElreLio.Models
{
    public partial class EventLogModel : IEntity
    {
        /// <summary>
        /// Kept so that GetCanClearAlarm can build the irrigation program and fert pump models with
        /// the same offset.
        /// </summary>
        private int utcOffset;

        /// <summary>
        /// Leaves EventLog null: the event-type helpers then return an empty string or false, and
        /// StatusImage returns "icc_el_nack".
        /// </summary>
        public EventLogModel()
        {
        }
        /// <summary>
        /// LogTime is converted every time. A null start or ack time, or one whose year is 2010 or
        /// earlier, leaves its text null.
        /// </summary>
        public EventLogModel(EventLog eventLog, int utcOffset)
        {
            this.utcOffset = utcOffset;
            EventLog=eventLog;
            string eventTimeStr = SYTAREX.Common.Utilities.FromUTC(eventLog.LogTime, utcOffset).ToString();
            eventLogTimeText = eventTimeStr;
            if (eventLog.StartTime != null)
                if (eventLog.StartTime.Value.Year > 2010)
                    eventLogStartTimeText = SYTAREX.Common.Utilities.FromUTC(eventLog.StartTime.Value, utcOffset).ToString();
            if (eventLog.AckTime != null)
                if (eventLog.AckTime.Value.Year > 2010)
                    eventLogAckTimeText = SYTAREX.Common.Utilities.FromUTC(eventLog.AckTime.Value, utcOffset).ToString();

            id = eventLog.Id;
        }

        /// <summary>
        /// The order matters only in that every step awaits its own event-type lookup.
        /// onlyPreviewData skips GetCanClearAlarm, which can load the related element from a
        /// service, so CanClearAlarm then stays false. ElementsInfo is passed unchanged to
        /// EventLogBL.GetEventText and may be null.
        /// </summary>
        internal async Task PrepareAllData(bool onlyPreviewData = false, Dictionary<IccEntityType, Dictionary<int, ElementInfo>> ElementsInfo = null)
        {
            ItemTextColor = await GetItemTextColor();
            ItemClass = await GetItemClass();
            if (!onlyPreviewData)
            {
                CanClearAlarm = await GetCanClearAlarm();
            }
            EventText = await GetEventText(ElementsInfo);
            IsAlarm = await GetIsAlarm();
        }

        #region
        private int id = 0;
        public int Id
        {
            get
            {
                return id;
            }
            set
            {
                this.id = value;
            }
        }
        public int EntityType
        {
            get
            {
                return (int)IccEntityType.EventLog;
            }
        }

        private string eventLogTimeText;
        public string EventLogTimeText
        {
            get
            {
                return eventLogTimeText;
            }
        }

        private string eventLogStartTimeText;
        public string EventLogStartTimeText
        {
            get
            {
                return eventLogStartTimeText;
            }
        }

        private string eventLogAckTimeText;
        public string EventLogAckTimeText
        {
            get
            {
                return eventLogAckTimeText;
            }
        }

        /// <summary>
        /// Returns an empty string when EventLog is null or its event type is not found. Otherwise
        /// the business layer builds the text from the record and its type.
        /// </summary>
        public async Task<string> GetEventText(Dictionary<IccEntityType, Dictionary<int, ElementInfo>> ElementsInfo)
        {
            var eventType = await GetEventType();
            if (eventType == null)
                return string.Empty;
            return EventLogBL.GetEventText(EventLog, eventType, false, ElementsInfo);
        }

        private async void CacheData_GetUnitHandler(object sender, CacheData.GetUnitEventArgs e)
        {
            e.Unit = await AppLogic.ElreLioUtils.GetUnit(e.Id);
        }

        public EventLog EventLog
        {
            get;
            set;
        }

        /// <summary>
        /// Resolves the numeric EventLog.EventType through the shared AppLogic lookup and returns
        /// null when there is no record.
        /// </summary>
        private async Task<EventType> GetEventType()
        {
            if (EventLog == null)
                return null;
            return await AppLogic.ElreLioUtils.GetEventType(EventLog.EventType);
        }

        /// <summary>
        /// The first matching flag wins, in the order Trace, UserAction, Alarm, Failure. For
        /// example, a type marked both Alarm and Failure gives "red", and a type with none of these
        /// flags gives "white".
        /// </summary>
        public async Task<string> GetItemClass()
        {
            EventType et = await GetEventType();
            if (et == null)
                return string.Empty;
            if (et.Trace == true)
                return "green";
            if (et.UserAction == true)
                return "gray";
            if (et.Alarm == true)
                return "red";
            if (et.Failure == true)
                return "yellow";
            return "white";
        }
        public async Task<bool> GetIsAlarm()
        {
            EventType et = await GetEventType();
            if (et == null)
                return false;
            if (et.Alarm == true)
                return true;
            return false;
        }
        public async Task<bool> GetIsFailure()
        {
            EventType et = await GetEventType();
            if (et == null)
                return false;
            return et.Failure;
        }
        public async Task<bool> GetIsUserAction()
        {
            EventType et = await GetEventType();
            if (et == null)
                return false;
            return et.UserAction;
        }
        public async Task<bool> GetIsTrace()
        {
            EventType et = await GetEventType();
            if (et == null)
                return false;
            return et.Trace;
        }

        /// <summary>
        /// Uses the same precedence as GetItemClass. A type marked both UserAction and Alarm gives
        /// "Black", because UserAction is checked before Alarm.
        /// </summary>
        public async Task<string> GetItemTextColor()
        {
            EventType et = await GetEventType();
            if (et == null)
                return string.Empty;
            if (et.Trace == true)
                return "White";
            if (et.UserAction == true)
                return "Black";
            if (et.Alarm == true)
                return "White";
            if (et.Failure == true)
                return "Black";
            return "Black";
        }




        /// <summary>
        /// Here any non-null AckTime counts as acknowledged. The constructor and StatusImage also
        /// require a year after 2010.
        /// </summary>
        public bool NeedAck
        {
            get
            {
                if (EventLog == null)
                    return false;
                if (EventLog.AckTime == null)
                    return true;
                return false;
            }
        }
        /// <summary>
        /// ItemTextColor, ItemClass, CanClearAlarm, EventText and IsAlarm are assigned only by
        /// PrepareAllData. Before that call they are null or false.
        /// </summary>
        public string ItemTextColor
        {
            get;
            private set;
        }
        public string ItemClass
        {
            get;
            private set;
        }
        public bool CanClearAlarm
        {
            get;
            private set;
        }
        public string EventText
        {
            get;
            private set;
        }
        public bool IsAlarm
        {
            get;
            private set;
        }

        /// <summary>
        /// Name and Desc map to the event text and the local log time. GetEntityLink uses them as
        /// the link's title and description.
        /// </summary>
        public string Name
        {
            get
            {
                return EventText;
            }
        }
        public string Desc
        {
            get
            {
                return EventLogTimeText;
            }
        }
        public int AccessId
        {
            get
            {
                return 0;
            }
        }
        /// <summary>
        /// Reads IsAlarm, so it reflects PrepareAllData, while the clear flag comes from
        /// EventLog.CanClearAlarm on the record, not from the CanClearAlarm property. For example,
        /// an alarm that is not acknowledged and cannot be cleared gives "icc_el_aa_nack". A
        /// non-alarm event gives "icc_el_nack" or "icc_el_acked", depending only on the
        /// acknowledgement.
        /// </summary>
        public string StatusImage
        {
            get
            {
                if (EventLog == null)
                    return "icc_el_nack";
                bool alarm = IsAlarm;
                bool acked = false;
                if (EventLog.AckTime != null)
                    if (EventLog.AckTime.Value.Year > 2010)
                        acked = true;
                bool canClear = EventLog.CanClearAlarm.GetValueOrDefault();

                if(!acked && !alarm)
                    return "icc_el_nack";               
                else if(acked && !alarm)
                    return "icc_el_acked";
                else if (!acked && !canClear)
                    return "icc_el_aa_nack";
                else if (!acked &&  canClear)
                    return "icc_el_a_nack";
                else if (acked && !canClear)
                    return "icc_el_aa_ack";
                else if (acked &&  canClear)
                    return "icc_el_a_ack";

                return "icc_el_nack";
            }
        }
        public string StatusText
        {
            get;
            set;
        }
        UserModel user;
        public UserModel User
        {
            get
            {
                return user;
            }
            set
            {
                user=value;
            }
        }
        double? longitude;
        public double? Longitude
        {
            get
            {
                return longitude;
            }
            set
            {
                longitude=value;
            }
        }
        double? latitude;
        public double? Latitude
        {
            get
            {
                return latitude;
            }
            set
            {
                latitude=value;
            }
        }

        /// <summary>
        /// Returns true only for event types flagged as Alarm whose related element is still in
        /// alarm now. Element types other than the three handled here give false.
        /// </summary>
        public async Task<bool> GetCanClearAlarm()
        {
            EventType et = await GetEventType();
            if (et == null)
                return false;
            if (et.Alarm != true)
                return false;

            // A null EventLog.Element becomes id 0 through GetValueOrDefault.
            switch (EventLog.ElementType)
            {
                case (int)IccEntityType.MainLine:
                    MainLineSAL mainLineSAL = new MainLineSAL();
                    var mainLine = await mainLineSAL.Get(EventLog.Element.GetValueOrDefault());
                    // The main line is still in alarm when its Alarm value is anything other than
                    // NoAlarm.
                    if (mainLine != null)
                        if (mainLine.Alarm != (int)MainLine.MainLineAlarms.NoAlarm)
                            return true;
                    return false;
                case (int)IccEntityType.IrrigationProgram:
                    IrrigationProgram_SAL irrigationProgramSal = new IrrigationProgram_SAL();
                    var ip = await irrigationProgramSal.Get(EventLog.Element.GetValueOrDefault(), true, false);
                    FieldUnit fu = null;
                    if (ip != null)
                    {
                        FieldUnitSAL fieldUnitSal = new FieldUnitSAL();
                        fu = await fieldUnitSal.GetById(ip.FieldUnitId, false, false);
                        // The program's alarm state comes from a full IrrigationProgramModel,
                        // built with the current project, the loaded field unit (null if that
                        // lookup finds nothing) and this offset.
                        IrrigationProgramModel ipModel = new IrrigationProgramModel(ip, ProjectBL.GetProject(), fu, utcOffset);
                        if (ipModel.IsAlarm)
                            return true;
                    }
                    return false;
                case (int)IccEntityType.FertPump:
                    var sal = new FertPumpSAL();
                    var f = await sal.Get(EventLog.Element.GetValueOrDefault());
                    if (f != null)
                    {
                        // The pump model is built without a field unit. Its IsAlarm comes from the
                        // UncontrolPump and UnopenPump status bits set in its constructor.
                        FertPumpModel fModel = new FertPumpModel(f, null, utcOffset);
                        if (fModel.IsAlarm)
                            return true;
                    }
                    return false;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Packs the display fields with the EventLog entity type. StatusImage is evaluated at this
        /// point.
        /// </summary>
        public ElementLinkModel GetEntityLink()
        {
            return new ElementLinkModel(Id, Name, Desc, StatusText, StatusImage, IccEntityType.EventLog, Latitude, Longitude);
        }

        public string BaseClass => "eventlog";

        public bool CanSample => false;

        public bool CanSetLocation => false;
    }
}
