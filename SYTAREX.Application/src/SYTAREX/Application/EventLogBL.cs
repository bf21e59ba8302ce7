/*
 * Creates event log records whose extra values live in a string-keyed dictionary stored as JSON,
 * and turns a stored event back into display text. GetEventText indexes the event's ElementInfo
 * entries by entity type and id, then UpdateEventText picks a handler by element type. The handler
 * fills $placeholder$ markers from that index and from the deserialized data dictionary. Handlers
 * remove the data keys they use, and a final pass copies any remaining $key$ values into the text.
 * With formatting on, fragments are wrapped in bracket tokens that become Run or Span markup only
 * after the whole text has been XML-escaped.
 */
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Resources;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security;
using System.Text;
using DomainIrrigationProgram = SYTAREX.Domain.IrrigationProgram;
using IrrigationProgramBL = SYTAREX.Application.IrrigationProgramBL;
using TrackableEntities;
using System.Linq;

namespace SYTAREX.Application
{
    /// <summary>
    /// All members are static and the class keeps no per-call state; the only shared state is the
    /// constants and the public RealtimeDatabaseProperties list. The data dictionary passed between
    /// the private helpers is changed in place, because helpers remove the keys they consume. The
    /// order in which they run therefore decides what a later helper, or the final $key$ pass in
    /// UpdateEventText, can still see.
    /// </summary>
    public class EventLogBL
    {
        /// <summary>
        /// Markup delimiters used while the text is built. SecurityElement.Escape only rewrites
        /// &amp;, &lt;, &gt;, the double quote and the apostrophe, so these bracket sequences pass
        /// through it unchanged. GetEventText then turns them into real markup characters, which
        /// means only markup built by FormatText and AddToolTip ends up as markup.
        /// </summary>
        private const string startToken="[STARTNODE]";
        private const string endToken="[ENDNODE]";
        /// <summary>
        /// Wraps attribute values. For example FontWeight=[QUOTE]Bold[QUOTE] becomes
        /// FontWeight="Bold" after GetEventText replaces the tokens.
        /// </summary>
        private const string quoteToken="[QUOTE]";

        /// <summary>
        /// Builds a new, not yet saved EventLog. Null or empty-string values are dropped from data,
        /// and the rest is serialized into Data. A null elementType or elementId is stored as null.
        /// The data dictionary must not be null, since its keys are enumerated without a check.
        /// </summary>
        public static EventLog CreateEventLog(EventTypeBL.EventCode eventType, IccEntityType? elementType, int? elementId, DateTime? startTime, Dictionary<string, object> data)
        {
            // TrackingState.Added tells the TrackableEntities change tracking that this entity is
            // new and must be inserted.
            EventLog el = new EventLog
            {
                TrackingState = TrackingState.Added
            };
            // SetDefault must run before the assignments below. It zeroes Element and sets Data to
            // an empty string, and both are overwritten next. It is also the only place that sets
            // LogTime.
            SetDefault(el);
            el.EventType = (int)eventType;
            // The nullable enum is carried over as a nullable int, so "no element type" stays null
            // instead of becoming 0.
            el.ElementType = elementType == null ? (int?)null : (int?)elementType.GetValueOrDefault();
            el.Element = elementId;
            // A missing start time falls back to the current UTC time. This is a separate clock
            // read from the LogTime stamped by SetDefault, so the two can differ slightly.
            el.StartTime = startTime == null ? DateTime.UtcNow : startTime.GetValueOrDefault();
            Dictionary<string, object> eventLogData = new Dictionary<string, object>();
            // Copies only meaningful values. Example: {"act": 12.5, "$user$": "", "x": null} keeps
            // only "act". A string of blanks such as " " is kept, because only null or empty
            // strings are skipped.
            foreach(string s in data.Keys)
            {
                if (data[s] == null)
                    continue;
                if (data[s] is string && string.IsNullOrEmpty(data[s] as string))
                    continue;
                eventLogData.Add(s, data[s]);
            }
            // An empty result stores null rather than an empty JSON object, so an event without
            // values has no Data at all.
            if (eventLogData.Count > 0)
                el.Data = XmlHelper.SerializeToJavaJson(eventLogData);
            else
                el.Data = null;
            return el;
        }
        /// <summary>
        /// Resets the type, element and data of an existing EventLog and stamps LogTime with the
        /// current UTC time. ElementType, StartTime and AckTime are left as they are.
        /// </summary>
        public static void SetDefault(EventLog e)
        {
            e.EventType = 0;
            e.Element = 0;
            e.Data = string.Empty;
            e.LogTime = DateTime.UtcNow;
        }
        /// <summary>
        /// Formatted text, with an element index built only from the event's own ElementsInfo
        /// collection.
        /// </summary>
        public static string GetEventText(EventLog eventLog, EventType et)
        {
            return GetEventText(eventLog, et, true, null);
        }
        /// <summary>
        /// Bold run with no colours. Like the other helpers below, it never sets italic, underline
        /// or a decoration.
        /// </summary>
        private static string BoldText(string text)
        {
            return FormatText(text, true, false, false, TextDecoration.None, null, null);
        }
        /// <summary>
        /// Bold run with text and background colours. Used for element names, values, and the
        /// red-on-yellow warning parts.
        /// </summary>
        private static string BoldText(string text, string foreground, string background)
        {
            return FormatText(text, true, false, false, TextDecoration.None, foreground, background);
        }
        /// <summary>
        /// Colours text without bold. FillEventText uses it to tint a whole alarm or failure
        /// message.
        /// </summary>
        private static string ColorText(string text, string foreground)
        {
            return FormatText(text, false, false, false, TextDecoration.None, foreground, null);
        }
        /// <summary>
        /// Colour-only run with both text and background colours.
        /// </summary>
        private static string ColorText(string text, string foreground, string background)
        {
            return FormatText(text, false, false, false, TextDecoration.None, foreground, background);
        }
        /// <summary>
        /// Values for the TextDecorations attribute that FormatText writes. None, or any value not
        /// matched by its switch, adds no attribute.
        /// </summary>
        enum TextDecoration { None=0, Underline=1, Strikethrough = 2, Overline=3, Baseline=4}
        /// <summary>
        /// Wraps text in a single Run element written with tokens. Example: FormatText("5 l", bold,
        /// no decoration, "Blue", "Transparent") gives [STARTNODE]Run FontWeight=[QUOTE]Bold[QUOTE]
        /// Foreground=[QUOTE]Blue[QUOTE] Background=[QUOTE]Transparent[QUOTE][ENDNODE]5
        /// l[STARTNODE]/Run[ENDNODE]. After GetEventText replaces the tokens this reads &lt;Run
        /// FontWeight="Bold" Foreground="Blue" Background="Transparent"&gt;5 l&lt;/Run&gt;.
        /// </summary>
        private static string FormatText(string text, bool bold, bool italic, bool underline, TextDecoration decoration, string foreground, string background)
        {
            // Null, empty or blank text comes back unchanged without markup. Formatting an empty
            // value therefore yields an empty string, so a placeholder replaced with it simply
            // disappears.
            if (string.IsNullOrWhiteSpace(text))
                return text;
            StringBuilder sb = new StringBuilder();
            sb.Append(startToken);
            sb.Append("Run");
            if(bold)
                sb.AppendFormat(" FontWeight={0}Bold{0}", quoteToken);
            if(italic)
                sb.AppendFormat(" FontStyle={0}Italic{0}", quoteToken);
            switch(decoration)
            {
                case TextDecoration.Underline:
                    sb.AppendFormat(" TextDecorations={0}Underline{0}", quoteToken);
                    break;
                case TextDecoration.Baseline:
                    sb.AppendFormat(" TextDecorations={0}Baseline{0}", quoteToken);
                    break;
                case TextDecoration.Overline:
                    sb.AppendFormat(" TextDecorations={0}Overline{0}", quoteToken);
                    break;
                case TextDecoration.Strikethrough:
                    sb.AppendFormat(" TextDecorations={0}Strikethrough{0}", quoteToken);
                    break;
            }
            // Blank colour strings leave out the attribute, so the element's default colour
            // applies.
            if (!string.IsNullOrWhiteSpace(foreground))
                sb.AppendFormat(" Foreground={0}{1}{0}", quoteToken, foreground);
            if (!string.IsNullOrWhiteSpace(background))
                sb.AppendFormat(" Background={0}{1}{0}", quoteToken, background);
            // The text is inserted as-is. Characters such as < or & in it are escaped later, in
            // GetEventText, not here.
            sb.AppendFormat("{0}{1}{2}/Run{3}", endToken, text, startToken, endToken);
            return sb.ToString();
        }
        /// <summary>
        /// Renames the outer element of a string that is one Run from start to end into a Span, and
        /// leaves the nested Runs inside untouched. Any other string is returned unchanged.
        /// FillEventText uses it after ColorText has wrapped a message that may already contain
        /// formatted element names and values.
        /// </summary>
        private static string GetNormalized(string text)
        {
            // Example: [STARTNODE]Run
            // Foreground=[QUOTE]Red[QUOTE][ENDNODE]...[STARTNODE]/Run[ENDNODE] becomes
            // [STARTNODE]Span Foreground=[QUOTE]Red[QUOTE][ENDNODE]...[STARTNODE]/Span[ENDNODE].
            // The prefix and suffix are cut by length and rebuilt with Span, so the middle stays
            // exactly as it was.
            if (text.StartsWith(startToken+"Run") && text.EndsWith("Run"+endToken))
            {
                text = startToken + "Span" + text.Substring((startToken+"Run").Length);
                text = text.Substring(0, text.Length - ("Run"+endToken).Length) + "Span"+endToken;
            }
            return text;
        }

        /// <summary>
        /// Column identifiers with explicit values. The value 4 is not assigned, so the numbers are
        /// not contiguous.
        /// </summary>
        public enum Columns
        {
            None = 0,
            DisplayText = 1,
            LogTime = 2,
            StartTime = 3,
            AckTime = 5,
            EventGroup = 6,
            EventPriority = 7
        }
        /// <summary>
        /// Only an All filter with value 0 is defined.
        /// </summary>
        public enum FilterId
        {
            All = 0
        }
        /// <summary>
        /// EventLog property names kept as strings. The list is public, static and mutable, so a
        /// change made by any caller is seen everywhere in the process.
        /// </summary>
        public static List<string> RealtimeDatabaseProperties = new List<string> { "AckTime", "Data", "Element", "ElementType", "EventType", "LogTime", "StartTime" };
        /// <summary>
        /// This function returns the text of event log
        /// </summary>
        /// <param name="eventLog">event log</param>
        /// <param name="et">event type</param>
        /// <param name="formattedText">whether to add format information to the text</param>
        public static string GetEventText(EventLog eventLog, EventType et, bool formattedText, Dictionary<IccEntityType, Dictionary<int,ElementInfo>> mapElementInfo = null)
        {
            // Fills the caller's index, or a new one when none was given, from the event's
            // ElementsInfo. Entries are keyed first by entity type and then by id. When the caller
            // passes an index, it is extended in place and keeps the added entries.
            if(mapElementInfo==null && eventLog.ElementsInfo!=null)
                mapElementInfo = new Dictionary<IccEntityType, Dictionary<int, ElementInfo>>();
            if(eventLog.ElementsInfo != null)
            {
                foreach(ElementInfo ei in eventLog.ElementsInfo)
                {
                    // Duplicate type and id pairs keep the first ElementInfo seen. Later
                    // duplicates in ElementsInfo are ignored, not merged.
                    if (!mapElementInfo.ContainsKey((IccEntityType)ei.EntityType))
                        mapElementInfo.Add((IccEntityType)ei.EntityType, new Dictionary<int, ElementInfo>());
                    if (!mapElementInfo[(IccEntityType)ei.EntityType].ContainsKey(ei.Id))
                        mapElementInfo[(IccEntityType)ei.EntityType].Add(ei.Id, ei);
                }
            }
            EventTypeBL.Translate(et);
            string eventLogText = FillEventText(eventLog, et, formattedText, mapElementInfo);
            // The order matters. First the whole text, including element names and user values, is
            // XML-escaped. Only after that are the tokens turned into <, > and quotes. If the
            // tokens were turned first, the markup itself would be escaped; if no escaping were
            // done, a name containing < could break the markup.
            if(formattedText)
            {
                eventLogText = SecurityElement.Escape(eventLogText);
                eventLogText = eventLogText.Replace(startToken, "<");
                eventLogText = eventLogText.Replace(endToken, ">");
                eventLogText = eventLogText.Replace(quoteToken, @"""");
            }
            eventLogText = Utilities.GetFormattedText(eventLogText);
            return eventLogText;
        }
        /// <summary>
        /// Produces the text before escaping. A missing event or type gives a fixed warning text. A
        /// type without template text gives an empty string. Otherwise the template is filled, and
        /// with formatting on an alarm or failure message is tinted as a whole.
        /// </summary>
        private static string FillEventText(EventLog eventLog, EventType et, bool formattedText, Dictionary<IccEntityType, Dictionary<int,ElementInfo>> mapElementInfo)
        {
            // With formatting on, a null event is shown as bold red-on-yellow NullEvent text;
            // without it, the plain resource text is returned.
            if (eventLog == null)
            {
                if (formattedText)
                    return BoldText(IccDictionary.EventType_NullEvent, "Red", "Yellow");
                else
                    return IccDictionary.EventType_NullEvent;
            }
            // An unknown type is reported with the numeric EventType of the log entry placed in
            // the resource format string.
            if(et == null)
            {
                return BoldText(string.Format(IccDictionary.EventType_UnknownEventType, eventLog.EventType), "Red", "Yellow");
            }
            string eventLogText = et.Text;
            if (eventLogText == null)
                return string.Empty;
            // Handlers remove keys from this dictionary as they use them. eventLog.Data is a
            // string and is not reassigned here, so the stored event is not changed.
            Dictionary<string, object> data = XmlHelper.DeserializeMapObject(eventLog.Data);
            // A null element type or id becomes 0. An id of 0 makes the handlers look the element
            // up through placeholder keys in data instead.
            IccEntityType elementType = (IccEntityType)(eventLog.ElementType == null ? 0 : eventLog.ElementType.GetValueOrDefault());
            int elementId = eventLog.Element == null ? 0 : eventLog.Element.GetValueOrDefault();
            // The event code comes from et.IccId, not from eventLog.EventType. Both the template
            // and the code therefore belong to the same EventType object.
            eventLogText = UpdateEventText((EventTypeBL.EventCode)(et.IccId.Value), elementType, elementId, eventLogText, data, formattedText, mapElementInfo);
            // Plain text skips the tinting below.
            if (!formattedText)
                return eventLogText;

            // Alarm takes precedence over Failure: an alarm is red, a failure that is not an alarm
            // is Tomato, and other events keep default colours. GetNormalized then makes the tint
            // wrapper a Span around the Runs already in the text.
            if(et.Alarm.GetValueOrDefault())
            {
                eventLogText = ColorText(eventLogText, "Red");
                eventLogText = GetNormalized(eventLogText);
            }
            else if(et.Failure)
            {
                eventLogText = ColorText(eventLogText, "Tomato");
                eventLogText = GetNormalized(eventLogText);
            }

            return eventLogText;
        }
        /// <summary>
        /// Fills the template in three stages. First user placeholders, then a handler chosen by
        /// element type, and finally any data key of the form $name$ that is still present. A
        /// handler can turn the last stage off through translateElement.
        /// </summary>
        private static string UpdateEventText(EventTypeBL.EventCode eventType, IccEntityType elementType, int elementId, string text, Dictionary<string, object> data, bool formattedText, Dictionary<IccEntityType, Dictionary<int,ElementInfo>> mapElementInfo)
        {
            string id = string.Empty;

            // The acting user is the element itself for User events with a positive id. Otherwise
            // it is read from the "U" data key. A successful lookup removes the "U" key, so later
            // lookups with id 0 for the same event find no user. By then $userid$ has already been
            // replaced.
            if (elementType == IccEntityType.User && elementId > 0)
                id = GetUserId(elementId, data, mapElementInfo);
            else
                id = GetUserId(0, data, mapElementInfo);
            text = Utilities.GetFormattedText(text);
            if (formattedText)
            {
                // $username$ and $userid$ get the same name, shown bold blue when formatted.
                text = text.Replace(@"$username$", BoldText(id, "Blue", "Transparent"));
                text = text.Replace(@"$userid$", BoldText(id, "Blue", "Transparent"));
            }
            else
            {
                text = text.Replace(@"$username$", id);
                text = text.Replace(@"$userid$", id);
            }
            
	        // Set to false by the NetProtect and CropType cases. For those event types the final
	        // $key$ pass is skipped, so only the placeholders their handlers fill are replaced.
	        bool translateElement=true;
            //switch based on element type:
            switch (elementType)
            {
                // Each handler receives the same data dictionary and may remove keys from it.
                // Element types without a case keep their text as it is, apart from the user and
                // final passes.
                case IccEntityType.FieldUnit: text = UpdateFieldUnitEventText(elementId, eventType, text, data, formattedText, mapElementInfo); break;
                case IccEntityType.DigitalInput: text = UpdateDigitalInputEventText(elementId, eventType, text, data, formattedText, mapElementInfo); break;
                case IccEntityType.DigitalOutput: text = UpdateDigitalOutputEventText(elementId, eventType, text, data, formattedText, mapElementInfo); break;
                case IccEntityType.MeterDI: text = UpdateMeterEventText(elementId, eventType, text, data, formattedText, mapElementInfo); break;
                case IccEntityType.VirtualMeter: text = UpdateVirtualMeterEventText(elementId, eventType, text, data, formattedText, mapElementInfo); break;
                case IccEntityType.SensorDI: text = UpdateSensorEventText(elementId, eventType, text, data, formattedText, mapElementInfo); break;
                case IccEntityType.AnalogInput: text = UpdateAnalogInputEventText(elementId, eventType, text, data, formattedText, mapElementInfo); break;
                case IccEntityType.AnalogOutput: text = UpdateAnalogOutputEventText(elementId, eventType, text, data, formattedText, mapElementInfo); break;
                case IccEntityType.MainLine: text = UpdateMainLineEventText(elementId, eventType, text, data, formattedText, mapElementInfo); break;
                case IccEntityType.FertPump: text = UpdateFertPumpEventText(elementId, eventType, text, data, formattedText, mapElementInfo); break;
                case IccEntityType.FertTank: text = UpdateFertTankEventText(elementId, eventType, text, data, formattedText, mapElementInfo); break;
                case IccEntityType.IrrigationProgram: text = UpdateIrrigationProgramEventText(elementId, eventType, text, data, formattedText, mapElementInfo); break;
                case IccEntityType.FilterProgram: text = UpdateFilterProgramEventText(elementId, eventType, text, data, formattedText, mapElementInfo); break;
                case IccEntityType.LocalModule: text = UpdateLocalModuleEventText(elementId, eventType, text, data, formattedText, mapElementInfo); break;
                case IccEntityType.DummyFlag: text = UpdateDummyFlagEventText(elementId, eventType, text, data, formattedText, mapElementInfo); break;
                case IccEntityType.ExternalFlag: text = UpdateExternalFlagEventText(elementId, eventType, text, data, formattedText, mapElementInfo); break;
                case IccEntityType.LogicFlag: text = UpdateLogicFlagEventText(elementId, eventType, text, data, formattedText, mapElementInfo); break;
                case IccEntityType.Scorpio: text = UpdateScorpioEventText(elementId, eventType, text, data, formattedText, mapElementInfo); break;
                case IccEntityType.PiccoloXR: text = UpdatePiccoloEventText(elementId, eventType, text, data, formattedText, mapElementInfo); break;
                case IccEntityType.IRRInetMSlave: text = UpdateIRRInetMSlaveEventText(elementId, eventType, text, data, formattedText, mapElementInfo); break;
                case IccEntityType.SrcDec: text = UpdateSrcDecEventText(elementId, eventType, text, data, formattedText, mapElementInfo); break;
                case IccEntityType.SrcDecAdapter: text = UpdateSrcDecAdapterEventText(elementId, eventType, text, data, formattedText, mapElementInfo); break;
                case IccEntityType.Impact: text = UpdateImpactEventText(elementId, eventType, text, data, formattedText, mapElementInfo); break;
                case IccEntityType.PIU: text = UpdatePIUEventText(elementId, eventType, text, data, formattedText, mapElementInfo); break;
                // Email and SMS handlers take no element id; everything they show comes from data.
                case IccEntityType.EmailMessage: text = UpdateEmailMessageEventText(eventType, text, data, formattedText, mapElementInfo); break;
                case IccEntityType.NetProtect: text = UpdateNetProtectEventText(elementId, eventType, text, data, formattedText, mapElementInfo); translateElement = false; break;
                case IccEntityType.CropType: text = UpdateCropTypeEventText(elementId, eventType, text, data, formattedText, mapElementInfo); translateElement = false; break;
                case IccEntityType.WeatherStation: text = UpdateWeatherStationEventText(elementId, eventType, text, data, formattedText, mapElementInfo); break;
                case IccEntityType.OperationalDomain: text = UpdateOperationalDomainEventText(elementId, eventType, text, data, formattedText, mapElementInfo); break;
                case IccEntityType.SMSMessage: text = UpdateSMSMessageEventText(eventType, text, data, formattedText, mapElementInfo); break;
                case IccEntityType.User: text = UpdateUserEventText(elementId, eventType, text, data, formattedText, mapElementInfo); break;
                case IccEntityType.Domain: text = UpdateDomainEventText(elementId, eventType, text, data, formattedText, mapElementInfo); break;
                case IccEntityType.CalcValueAnalog: text = UpdateCalcValueAnalogEventText(elementId, eventType, text, data, formattedText, mapElementInfo); break;
                case IccEntityType.CalcValueDigital: text = UpdateCalcValueDigitalEventText(elementId, eventType, text, data, formattedText, mapElementInfo); break;
            }
            //update texts that aren't dependent on the element type:
            if(eventType == EventTypeBL.EventCode.StartApplication || eventType == EventTypeBL.EventCode.ShutdownApplicstion)
            {
                // $systemid$ is filled with the project name only for application start and
                // shutdown. Without a project the placeholder stays in the text.
                Project p = ProjectBL.GetProject();
                if(p!=null)
                {
                    text = text.Replace("$systemid$", p.Name);
                }
            }

            //then update text by remaining entries in data:
            if (translateElement && data != null)
            {
                // Generic substitution for keys that start and end with "$". The key is lowercased
                // before the search. For example, the data key "$Pressure$" with value 3 replaces
                // "$pressure$" in the text with "3". Keys with a null value, or whose lowercased
                // form is not in the text, are ignored.
                foreach(string key in data.Keys)
                {
                    if (key.StartsWith("$") && key.EndsWith("$"))
                    {
                        object value = data[key];
                        if (text.Contains(key.ToLower()) && value != null)
                        {
                            text = text.Replace(key.ToLower(), value.ToString());
                        }
                    }
                }
            }
            return text;
        }
        /// <summary>
        /// Email events. The SMTP-style status code in "$statuscode$" becomes a translated error.
        /// Sender, message and error details are appended on a new line. $detail$ and $details$ are
        /// cleared unless data still holds them for the final pass in UpdateEventText.
        /// </summary>
        private static string UpdateEmailMessageEventText(EventTypeBL.EventCode eventType, string text, Dictionary<string, object> data, bool formattedText, Dictionary<IccEntityType, Dictionary<int,ElementInfo>> mapElementInfo)
        {
            //update error
            string errorText = string.Empty;
            EmailErrorCode errorCode = EmailErrorCode.Success;
            // Enum.Parse is case-sensitive and also accepts a numeric string. A text that does not
            // parse is swallowed by the empty catch and leaves the code at Success.
            if (data.ContainsKey("$statuscode$"))
            {
                string sc = data["$statuscode$"] as string;
                if(!string.IsNullOrEmpty(sc))
                {
                    try
                    {
                        errorCode = (EmailErrorCode)Enum.Parse(typeof(EmailErrorCode), sc);
                    }
                    catch
                    {

                    }
                }
            }
            // Success, and any code without a case, leaves errorText empty. $statuscode$ is then
            // removed from the text.
            switch(errorCode)
            {
                case EmailErrorCode.BadCommandSequence:
                    errorText = IccDictionary.SendMessage_Email_Error_BadCommandSequence;
                    break;
                case EmailErrorCode.HostNotAuthorizeClient:
                    errorText = IccDictionary.SendMessage_Email_Error_HostNotAuthorizeClient;
                    break;
                case EmailErrorCode.SmtpServerNotSupportTheOperation:
                    errorText = IccDictionary.SendMessage_Email_Error_SmtpServerNotSupportTheOperation;
                    break;
                case EmailErrorCode.HostNotSupportTheSpecifiedParameter:
                    errorText = IccDictionary.SendMessage_Email_Error_HostNotSupportTheSpecifiedParameter;
                    break;
                case EmailErrorCode.HostNotRecognizeCommand:
                    errorText = IccDictionary.SendMessage_Email_Error_HostNotRecognizeCommand;
                    break;
                case EmailErrorCode.MailboxFull:
                    errorText = IccDictionary.SendMessage_Email_Error_MailboxFull;
                    break;
                case EmailErrorCode.HostNotAvailable:
                    errorText = IccDictionary.SendMessage_Email_Error_HostNotAvailable;
                    break;
                case EmailErrorCode.SmtpServiceInsufficientStorage:
                    errorText = IccDictionary.SendMessage_Email_Error_SmtpServiceInsufficientStorage;
                    break;
                case EmailErrorCode.HostRejectClient:
                    errorText = IccDictionary.SendMessage_Email_Error_HostRejectClient;
                    break;
                case EmailErrorCode.MailboxBusy:
                    errorText = IccDictionary.SendMessage_Email_Error_MailboxBusy;
                    break;
                case EmailErrorCode.MailboxNameNotValid:
                    errorText = IccDictionary.SendMessage_Email_Error_MailboxNameNotValid;
                    break;
                case EmailErrorCode.MailboxNotExists:
                    errorText = IccDictionary.SendMessage_Email_Error_MailboxNotExists;
                    break;
                case EmailErrorCode.HostRequireTLS:
                    errorText = IccDictionary.SendMessage_Email_Error_HostRequireTLS;
                    break;
                case EmailErrorCode.SmtpServiceNotAvailable:
                    errorText = IccDictionary.SendMessage_Email_Error_SmtpServiceNotAvailable;
                    break;
                case EmailErrorCode.SyntaxError:
                    errorText = IccDictionary.SendMessage_Email_Error_SyntaxError;
                    break;
                case EmailErrorCode.TransactionFailed:
                    errorText = IccDictionary.SendMessage_Email_Error_TransactionFailed;
                    break;
                case EmailErrorCode.Email2SMSNotSet:
                    errorText = IccDictionary.UserDef_Email2SMSNotSet;
                    break;
                case EmailErrorCode.SmtpServerAddressIsInvalid:
                    errorText = IccDictionary.SendMessage_Email_Error_SmtpServerAddressIsInvalid;
                    break;
                case EmailErrorCode.EmailAddressNotValid:
                    errorText = IccDictionary.ICC_Service_License_Warning_EmailAddressNotValid;
                    break;
            }

            //update status code
            if (formattedText)
            {
                text = text.Replace(@"$statuscode$", BoldText(errorText, "Red", "Transparent"));
            }
            else
            {
                text = text.Replace(@"$statuscode$", errorText);
            }
            // After this removal GetEmailMessageDetails no longer sees "$statuscode$". The error
            // line below can then only come from "$detail$".
            RemoveEntires(data, "$statuscode$");

            //update details
            string detailsText = GetEmailMessageDetails(data, formattedText, mapElementInfo);
            // Details go on their own line after the template text, not into a placeholder.
            if (!string.IsNullOrEmpty(detailsText))
                text = text + "\n" + detailsText;
            // A placeholder without a matching data key is removed here. One with a key is left
            // for the final pass in UpdateEventText, which puts the key's value in its place.
            if (!data.ContainsKey("$detail$"))
                text = text.Replace(@"$detail$", string.Empty);
            if (!data.ContainsKey("$details$"))
                text = text.Replace(@"$details$", string.Empty);
            return text;
        }
        /// <summary>
        /// Scorpio, SrcDec, PiccoloXR and IRRInetMSlave events all show the remote unit name in
        /// $remoteunitid$. GetRemoteId resolves the name, and an element id of 0 makes it read the
        /// type's placeholder key from data.
        /// </summary>
        private static string UpdateScorpioEventText(int elementId, EventTypeBL.EventCode eventType,
            string text, Dictionary<string, object> data, bool formattedText, Dictionary<IccEntityType, Dictionary<int,ElementInfo>> mapElementInfo)
        {
            // Gets an empty string when the index has no such unit. The placeholder then vanishes
            // from the text.
            string remoteUnitName = GetRemoteId(elementId, IccEntityType.Scorpio, data, formattedText, mapElementInfo);
            text = text.Replace(@"$remoteunitid$", remoteUnitName);
            return text;
        }
        /// <summary>
        /// PIU and SrcDecAdapter events use $elementid$ rather than $remoteunitid$, but resolve the
        /// name the same way through GetRemoteId.
        /// </summary>
        private static string UpdatePIUEventText(int elementId, EventTypeBL.EventCode eventType,
            string text, Dictionary<string, object> data, bool formattedText, Dictionary<IccEntityType, Dictionary<int,ElementInfo>> mapElementInfo)
        {
            // The PIU data key is "PU", used when the element id is 0.
            string remoteUnitName = GetRemoteId(elementId, IccEntityType.PIU, data, formattedText, mapElementInfo);
            text = text.Replace(@"$elementid$", remoteUnitName);
            return text;
        }
        private static string UpdateSrcDecEventText(int elementId, EventTypeBL.EventCode eventType,
            string text, Dictionary<string, object> data, bool formattedText, Dictionary<IccEntityType, Dictionary<int,ElementInfo>> mapElementInfo)
        {
            // Same lookup as Scorpio, with the SrcDec key "SC" replaced by the SrcDec type's own
            // placeholder.
            string remoteUnitName = GetRemoteId(elementId, IccEntityType.SrcDec, data, formattedText, mapElementInfo);
            text = text.Replace(@"$remoteunitid$", remoteUnitName);
            return text;
        }
        private static string UpdateSrcDecAdapterEventText(int elementId, EventTypeBL.EventCode eventType,
            string text, Dictionary<string, object> data, bool formattedText, Dictionary<IccEntityType, Dictionary<int,ElementInfo>> mapElementInfo)
        {
            // Adapter events name the adapter in $elementid$.
            string remoteUnitName = GetRemoteId(elementId, IccEntityType.SrcDecAdapter, data, formattedText, mapElementInfo);
            text = text.Replace(@"$elementid$", remoteUnitName);
            return text;
        }
        private static string UpdatePiccoloEventText(int elementId, EventTypeBL.EventCode eventType,
            string text, Dictionary<string, object> data, bool formattedText, Dictionary<IccEntityType, Dictionary<int,ElementInfo>> mapElementInfo)
        {
            // PiccoloXR units use the "XR" data key when the element id is 0.
            string remoteUnitName = GetRemoteId(elementId, IccEntityType.PiccoloXR, data, formattedText, mapElementInfo);
            text = text.Replace(@"$remoteunitid$", remoteUnitName);
            return text;
        }
        private static string UpdateIRRInetMSlaveEventText(int elementId, EventTypeBL.EventCode eventType,
            string text, Dictionary<string, object> data, bool formattedText, Dictionary<IccEntityType, Dictionary<int,ElementInfo>> mapElementInfo)
        {
            // IRRInetMSlave units use the "MS" data key when the element id is 0.
            string remoteUnitName = GetRemoteId(elementId, IccEntityType.IRRInetMSlave, data, formattedText, mapElementInfo);
            text = text.Replace(@"$remoteunitid$", remoteUnitName);
            return text;
        }
        /// <summary>
        /// Impact events have their own $impactid$ placeholder; the data key is "PT".
        /// </summary>
        private static string UpdateImpactEventText(int elementId, EventTypeBL.EventCode eventType,
            string text, Dictionary<string, object> data, bool formattedText, Dictionary<IccEntityType, Dictionary<int,ElementInfo>> mapElementInfo)
        {
            string remoteUnitName = GetRemoteId(elementId, IccEntityType.Impact, data, formattedText, mapElementInfo);
            text = text.Replace(@"$impactid$", remoteUnitName);
            return text;
        }

        /// <summary>
        /// Field unit events. The unit name fills four alternative placeholders. Volumes "act" and
        /// "prs" are converted, and event-specific values such as lost counts, failure reasons,
        /// clocks, application days and communication slots are translated. The consumed keys are
        /// removed at the end.
        /// </summary>
        private static string UpdateFieldUnitEventText(int elementId, EventTypeBL.EventCode eventType
            , string text, Dictionary<string, object> data, bool formattedText, Dictionary<IccEntityType, Dictionary<int,ElementInfo>> mapElementInfo)
        {
            // With an element id of 0 the unit is taken from the "FU" data key, which the lookup
            // removes.
            string fieldUnitName = GetFieldUnitId(elementId, data, formattedText, mapElementInfo);
            text = text.Replace(@"$fieldunitname$", fieldUnitName);
            text = text.Replace(@"$fieldunit$", fieldUnitName);
            text = text.Replace(@"$fieldunitid$", fieldUnitName);
            text = text.Replace(@"$elementid$", fieldUnitName);
            object value;
            if(data!=null)
            {
                // "act" and "prs" are volumes stored in the base unit (1 liter). They are converted
                // to the project's water quantity unit, or stay in liters if there is no project
                // or that unit is missing.
                if(data.ContainsKey("act") || data.ContainsKey("prs"))
                {
                    Unit volumeUnit = CacheData.Cache.GetUnit((int)Unit.Units.Liter1);
                    Project p = ProjectBL.GetProject();
                    if(p!=null)
                    {
                        Unit u = CacheData.Cache.GetUnit(p.WaterQuantityUnit);
                        if (u != null)
                            volumeUnit = u;
                    }
                    if(data.TryGetValue("act", out value))
                    {
                        double v = Convert.ToDouble(value);
                        v = UnitBL.Convert(Unit.Units.Liter1, volumeUnit, v);
                        // Decimal places come from the project's water volume setting, or 2 when
                        // there is no project.
                        string str = Utilities.GetFormattedValue(v, p != null ? p.WaterVolumeDecimalPlaces : 2, volumeUnit.Abbreviation);
                        str = GetValueString(str, formattedText);
                        text = text.Replace(@"$act$", str);
                    }
                    if (data.TryGetValue("prs", out value))
                    {
                        double v = Convert.ToDouble(value);
                        v = UnitBL.Convert(Unit.Units.Liter1, volumeUnit, v);
                        string str = Utilities.GetFormattedValue(v, p != null ? p.WaterVolumeDecimalPlaces : 2, volumeUnit.Abbreviation);
                        str = GetValueString(str, formattedText);
                        text = text.Replace(@"$prs$", str);
                    }
                }
            }
            switch(eventType)
            {
                case EventTypeBL.EventCode.IFIFailure:
                    // The free-text "NOTE" value is appended after a space and is neither escaped
                    // nor styled here.
                    if (data.TryGetValue("NOTE", out value))
                        text += " " + value;
                    break;
                case EventTypeBL.EventCode.FieldUnitLostReportMeterRecords:
                    int lostReportMeterRecords = 0;
                    // The count must be stored as a boxed int. Any other type, such as a long or a
                    // string, is shown as 0, but the placeholder is still replaced.
                    if(data.TryGetValue("lostrecords", out value))
                    {
                        if (value is int)
                            lostReportMeterRecords = (int)value;
                        if (formattedText)
                            text = text.Replace(@"$lostrecords$", BoldText(lostReportMeterRecords.ToString(), "Red", "Yellow"));
                        else
                            text = text.Replace(@"$lostrecords$", lostReportMeterRecords.ToString());
                    }
                    break;
                case EventTypeBL.EventCode.FieldUnitLostEvents:
                    int lostEvents = 0;
                    if (data.TryGetValue("lostevents", out value))
                    {
                        if (value is int)
                            lostEvents = (int)value;
                        if(formattedText)
                            text = text.Replace(@"$lostevents$", BoldText(lostEvents.ToString(), "Red", "Yellow"));
                        else
                            text = text.Replace(@"$lostevents$", lostEvents.ToString());
                    }
                    break;
                case EventTypeBL.EventCode.FieldUnitDownloadFailure:
                case EventTypeBL.EventCode.FieldUnitUploadFailure:
                    // Known reason keys map to translated texts. An unknown reason clears
                    // $reason$. A known reason replaces $reason$, or is appended when the template
                    // has no such placeholder: after a space when formatted, and directly in plain
                    // text.
                    if(data.TryGetValue("reason", out value))
                    {
                        //reason
                        string reasonKey = value as string;
                        string reasonText = string.Empty;
                        switch (reasonKey)
                        {
                            case "ApplDataNotExists":
                                reasonText = IccDictionary.UploadFailure_ApplDataNotExists;
                                break;
                            case "SpecialRowNotExists":
                                reasonText = IccDictionary.UploadFailure_SpecialRowNotExists;
                                break;
                            case "FieldUnitNotFound":
                                reasonText = IccDictionary.UploadFailure_FieldUnitNotFound;
                                break;
                            case "FieldUnitTypeNotMatch":
                                reasonText = IccDictionary.UploadFailure_FieldUnitTypeMismatch;
                                break;
                            case "AppVersionIncompatible":
                                reasonText = IccDictionary.UploadFailure_FieldUnitAppVersionIncompatible;
                                break;
                            case "CDataVersionIncompatible":
                                reasonText = IccDictionary.UploadFailure_FieldUnitCDataVersionIncompatible;
                                break;
                            case "CommFail":
                                reasonText = IccDictionary.UploadFailure_FieldUnitCommFail;
                                break;
                            case "FieldUnitEmpty":
                                reasonText = IccDictionary.UploadFailure_FieldUnitEmpty;
                                break;
                            case "unexpected":
                                reasonText = IccDictionary.UploadFailure_Unexpected;
                                break;
                        }
                        if (!string.IsNullOrEmpty(reasonText))
                        {
                            if (formattedText)
                            {
                                if (text.Contains(@"$reason$"))
                                    text = text.Replace(@"$reason$", BoldText(reasonText, "Red", "Yellow"));
                                else
                                    text = text + " " + BoldText(reasonText, "Red", "Yellow");
                            }
                            else
                            {
                                if (text.Contains(@"$reason$"))
                                    text = text.Replace(@"$reason$", reasonText);
                                else
                                    text = text + reasonText;
                            }
                        }
                        else
                        {
                            text = text.Replace(@"$reason$", string.Empty);
                        }
                    }
                    break;
                case EventTypeBL.EventCode.FieldUnitClockNotMatchCenterClock:
                    DateTime fieldUnitClock = DateTime.MinValue;
                    // Only a DateTime value is converted from UTC and shown. Any other type prints
                    // DateTime.MinValue, while the placeholder is still replaced.
                    if(data.TryGetValue("fieldunitclock", out value))
                    {
                        if(value is DateTime)
                        {
                            fieldUnitClock = (DateTime)value;
                            fieldUnitClock = Utilities.FromUTC(fieldUnitClock);
                        }
                        if (formattedText)
                            text = text.Replace(@"$fieldunitclock$", BoldText(fieldUnitClock.ToString(), "Red", "Yellow"));
                        else
                            text = text.Replace(@"$fieldunitclock$", fieldUnitClock.ToString());
                    }
                    break;
                case EventTypeBL.EventCode.FieldUnitClockAppDayNotMatchProjectAppDay:
                    // The application day is a bit mask expected to hold one bit. Bits 0 to 6 are
                    // Sunday to Saturday of week 1, and bits 7 to 13 are Sunday to Saturday of
                    // week 2. The loop counts right shifts until the value is zero, which gives
                    // the 1-based position of the highest set bit. Example: 512 (bit 9) needs 10
                    // shifts, so i = 10, week 2, weekDay 3, which is Tuesday.
                    if (data.TryGetValue("fieldunitappday", out value))
                    {
                        //order: week1 sunday, week1 monday, week 1 tuesday, ...
                        
                        int week = 0, weekDay = 0;
                        string weekDayString = string.Empty;
                        if(value is int)
                        {
                            int v = (int)value;   
                            //it should be single bit with value less than 2^14
                            int i = 0;
                            // Right shift keeps the sign bit of a negative int, so v would never
                            // reach 0. The counter stops the loop after 33 shifts, and i = 33 then
                            // falls outside 1 to 14, so the day text stays empty.
                            int shiftCount= 33;
                            while(v!=0)
                            {
                                i++;
                                v >>= 1;
                                shiftCount--;
                                if (shiftCount <= 0)
                                    break;
                            }
                            // Values 1 to 7 are week 1. Values 8 to 14 are week 2, with 7
                            // subtracted, so i = 8 is Sunday of week 2. A value of 0 gives i = 0
                            // and an empty day text.
                            if(i > 0 && i < 15)
                            {
                                if(i < 8)
                                {
                                    week = 1;
                                    weekDay = i;
                                }
                                else
                                {
                                    week = 2;
                                    weekDay = i - 7;
                                }
                                // weekDay runs from 1 to 7, so subtracting 1 yields DayOfWeek 0
                                // (Sunday) to 6 (Saturday). The day name uses the current culture.
                                weekDayString = DateTimeFormatInfo.CurrentInfo.GetDayName((DayOfWeek)(weekDay - 1))
                                    + " "
                                    + (week==1 ? IccDictionary.IrrigationGroupDef_Week1 : IccDictionary.IrrigationGroupDef_Week2);
                            }
                        }
                        if (formattedText)
                            text = text.Replace(@"$fieldunitappday$", BoldText(weekDayString, "Red", "Yellow"));
                        else
                            text = text.Replace(@"$fieldunitappday$", weekDayString);
                    }
                    break;
                case EventTypeBL.EventCode.SCCommAdapterCommFail:
                case EventTypeBL.EventCode.SCCommAdapterCommFailRecovered:
                    // Adapter failures put the adapter value into the "$elmentid$" placeholder,
                    // spelled as the templates use it.
                    if(data.TryGetValue("adapter", out value))
                    {
                        string adapter = Convert.ToString(value);
                        if (formattedText)
                            text = text.Replace(@"$elmentid$", BoldText(adapter, "Red", "Yellow"));
                        else
                            text = text.Replace(@"$elmentid$", adapter);
                    }
                    break;
                case EventTypeBL.EventCode.SCCommCommFail:
                case EventTypeBL.EventCode.SCCommHWFail:
                case EventTypeBL.EventCode.SCCommCommFailRecovered:
                case EventTypeBL.EventCode.SCCommHWFailRecovered:
                    // Slot-level communication and hardware events fill the same "$elmentid$"
                    // placeholder with the slot value.
                    if(data.TryGetValue("slot", out value))
                    {
                        string slot = Convert.ToString(value);
                        if (formattedText)
                            text = text.Replace(@"$elmentid$", BoldText(slot, "Red", "Yellow"));
                        else
                            text = text.Replace(@"$elmentid$", slot);
                    }
                    break;
                case EventTypeBL.EventCode.LocalModuleDigitalInputFailure:
                case EventTypeBL.EventCode.LocalModuleDigitalInputRecover:
                    break;
            }
            // Removes every key this handler may have read, whether or not the current event type
            // used it.
            RemoveEntires(data, "fieldunitappday", "fieldunitclock", "reason", "lostevents", "lostrecords", "act", "prs");
            return text;
        }
        /// <summary>
        /// Local module events. $elementid$ shows the rack and slot text from GetLocalModuleId, and
        /// $fieldunit$ shows the field unit name looked up with the same element id.
        /// </summary>
        private static string UpdateLocalModuleEventText(int elementId, EventTypeBL.EventCode eventType, 
            string text, Dictionary<string, object> data, bool formattedText, Dictionary<IccEntityType, Dictionary<int,ElementInfo>> mapElementInfo)
        {
            // Runs before the field unit lookup; it removes "rack", "slot" and "moduletype" from
            // data.
            string localModuleName = GetLocalModuleId(elementId, data, mapElementInfo);
            string fieldunitName = GetFieldUnitId(elementId, data, formattedText, mapElementInfo);
            if (formattedText)
                text = text.Replace(@"$elementid$", BoldText(localModuleName, "White", "#48855F"));
            else
                text = text.Replace(@"$elementid$", localModuleName);
            text = text.Replace(@"$fieldunit$", fieldunitName);
            return text;
        }
        /// <summary>
        /// Digital input events. The input name fills $elementid$, and status changes show On or
        /// Off as an orange badge when formatted.
        /// </summary>
        private static string UpdateDigitalInputEventText(int elementId, EventTypeBL.EventCode eventType, 
            string text, Dictionary<string, object> data, bool formattedText, Dictionary<IccEntityType, Dictionary<int,ElementInfo>> mapElementInfo)
        {
            string digitalInputAddress=GetElementId(elementId, IccEntityType.DigitalInput, data, formattedText, mapElementInfo);
            text = text.Replace(@"$elementid$", digitalInputAddress);
            switch (eventType)
            {
                case EventTypeBL.EventCode.DigitalInputStatusChanged:
                    object value;
                    bool status = false;
                    // A non-boolean "status" counts as false and shows Off.
                    if(data.TryGetValue("status", out value))
                    {
                        if (value is bool)
                            status = (bool)value;
                        string str = string.Empty;
                        if (status)
                            str = IccDictionary.On;
                        else
                            str = IccDictionary.Off;
                        str = GetStatusString(str, formattedText);
                        text = text.Replace(@"$status$", str);
                    }
                    break;
                case EventTypeBL.EventCode.DigitalInputRTUFailure:

                    break;
                case EventTypeBL.EventCode.DigitalInputRTURecover:

                    break;
            }

            RemoveEntires(data, "status");
            return text;
        }
        /// <summary>
        /// Digital output (valve) events. This covers status changes, hardware and overflow failure
        /// flags, main line or fertiliser pump assignment rejects, and user changes to an
        /// accumulator with converted volumes.
        /// </summary>
        private static string UpdateDigitalOutputEventText(int elementId, EventTypeBL.EventCode eventType, 
            string text, Dictionary<string, object> data, bool formattedText, Dictionary<IccEntityType, Dictionary<int,ElementInfo>> mapElementInfo)
        {
            string digitalOutputAddress = GetElementId(elementId, IccEntityType.DigitalOutput,
                data, formattedText, mapElementInfo);
            text = text.Replace(@"$elementid$", digitalOutputAddress);
            // $elementtype$ is always the Valve resource text for this element type.
            text = text.Replace("$elementtype$", IccDictionary.Valve);
            object value;
            string str;
            switch (eventType)
            {
                case EventTypeBL.EventCode.DigitalOutputStatusChanged:
                    string status = string.Empty;
                    // A "status" that is not a string gives null, and the placeholder is then left
                    // untouched.
                    if (data.TryGetValue("status", out value))
                    {
                        status = value as string;
                        str = status;
                        if (status != null)
                        {
						    // Known status keys, including "maunalautoopen" as spelled, map to
						    // translated texts. Any other string is shown as received.
						    switch (status)
						    {
							    case "closed":
								    str = IccDictionary.DigitalOutputStatus_Closed;
								    break;
							    case "maunalautoopen":
								    str = IccDictionary.DigitalOutputStatus_ManualAutoOpen;
								    break;
							    case "manualopen":
								    str = IccDictionary.DigitalOutputStatus_ManualOpen;
								    break;
							    case "autoopen":
								    str = IccDictionary.DigitalOutputStatus_AutoOpen;
								    break;
						    }
                            str = GetStatusString(str, formattedText);
                            text = text.Replace(@"$status$", str);
                        }
                    }
                    break;
                case EventTypeBL.EventCode.DigitalOutputHWFailure:
                    string hwStatus = string.Empty;
                    // "status" holds flags each wrapped in asterisks, in any order. Matching flags
                    // are listed in fixed order, separated by commas. Example:
                    // "*overcurrent**acfailure*" gives the AC failure text, then ", ", then the
                    // over-current text.
                    if (data.TryGetValue("status", out value))
                    {
                        hwStatus = value as string;
                        StringBuilder errorText = new StringBuilder();
                        if (hwStatus != null)
                        {
                            if (hwStatus.Contains("*acfailure*"))
                            {
                                errorText.Append(IccDictionary.DigitalOutputHWStatus_ACFailure);
                            }
                            if (hwStatus.Contains("*rtufailure*"))
                            {
                                if (errorText.Length > 0)
                                    errorText.Append(", ");
                                errorText.Append(IccDictionary.DigitalOutputHWStatus_RTUFailure);
                            }
                            if (hwStatus.Contains("*mechanicalproblem*"))
                            {
                                if (errorText.Length > 0)
                                    errorText.Append(", ");
                                errorText.Append(IccDictionary.DigitalOutputHWStatus_SolenoidMechanicalProblem);
                            }
                            if (hwStatus.Contains("*solenoidnotconnected*"))
                            {
                                if (errorText.Length > 0)
                                    errorText.Append(", ");
                                errorText.Append(IccDictionary.DigitalOutputHWStatus_SolenoidNotConnected);
                            }
                            if (hwStatus.Contains("*overcurrent*"))
                            {
                                if (errorText.Length > 0)
                                    errorText.Append(", ");
                                errorText.Append(IccDictionary.DigitalOutputHWStatus_OverCurrent);
                            }
                            str = errorText.ToString();
                            // A status that matched no flag still reports the general hardware
                            // failure text.
                            if(string.IsNullOrWhiteSpace(str))
                                str = IccDictionary.FieldUnitDef_Failure_GeneralHardwareFailure;
                            if (formattedText)
                                text = text.Replace(@"$status$", BoldText(str, "Red", "Transparent"));
                            else
                                text = text.Replace(@"$status$", str);
                        }
                    }
                    break;
                case EventTypeBL.EventCode.DigitalOutputOverflowFailure:
                    string overflowStatus = string.Empty;
                    // "*moduleoverflow*" does not contain "*overflow*", since the character before
                    // "overflow" is "e", so each flag is only reported when it is present itself.
                    if (data.TryGetValue("status", out value))
                    {
                        overflowStatus = value as string;
                        StringBuilder errorText = new StringBuilder();
                        if (overflowStatus != null)
                        {
                            if (overflowStatus.Contains("*overflow*"))
                            {
                                errorText.Append(IccDictionary.DigitalOutputHWStatus_OverflowFailure);
                            }
                            if (overflowStatus.Contains("*moduleoverflow*"))
                            {
                                if (errorText.Length > 0)
                                    errorText.Append(", ");
                                errorText.Append(IccDictionary.DigitalOutputHWStatus_ModuleOverflowFailure);
                            }
                            // With no matching flag, errorText is empty and BoldText returns it
                            // unchanged, so $status$ simply disappears.
                            if (formattedText)
                                text = text.Replace(@"$status$", BoldText( errorText.ToString(), "Red", "Transparent"));
                            else
                                text = text.Replace(@"$status$", errorText.ToString());
                        }
                    }
                    break;
                case EventTypeBL.EventCode.DigitalOutputMainLineAssignReject:
                    // Element id 0 makes GetElementId read the main line id from the "ML" data key
                    // and remove it. The fertiliser pump cases below use "PM" in the same way.
                    str = GetElementId(0, IccEntityType.MainLine,
                        data, formattedText, mapElementInfo);
                    text = text.Replace(@"$mainlineid$", str);
                    break;
                case EventTypeBL.EventCode.DigitalOutputFertPumpAssignReject:
                    str = GetElementId(0, IccEntityType.FertPump, data, formattedText, mapElementInfo);
                    text = text.Replace(@"$fertpumpid$", str);
                    break;
                case EventTypeBL.EventCode.DigitalOutputMainLineRemoveReject:
                    str = GetElementId(0, IccEntityType.MainLine,
                        data, formattedText, mapElementInfo);
                    text = text.Replace(@"$mainlineid$", str);
                    break;
                case EventTypeBL.EventCode.DigitalOutputFertPumpRemoveReject:
                    str = GetElementId(0, IccEntityType.FertPump, data, formattedText, mapElementInfo);
                    text = text.Replace(@"$fertpumpid$", str);
                    break;
                // A user change of a valve accumulator: previous ("pd") and new ("nd") values in
                // liters, accumulator type "at" and time "tm" in UTC.
                case EventTypeBL.EventCode.UserChangeAcc:
                    // "pd" and "nd" hold the previous and new accumulator values. Missing keys
                    // count as 0 and a missing time shows DateTime.MinValue.
                    if (data != null)
                    {
                        double previous = 0, next = 0;
                        bool isFert = false;
                        string accType = IccDictionary.IrrigationProgramDef_Water;
                        DateTime time = DateTime.MinValue;
                        if (data.TryGetValue(@"pd", out value))
                            previous = Convert.ToDouble(value);
                        if (data.TryGetValue(@"nd", out value))
                            next = Convert.ToDouble(value);
                        // "t1" to "t4" select one of the four fertiliser accumulators and the
                        // fertiliser unit. Any other value keeps the water text and the water
                        // unit.
                        if(data.TryGetValue("at", out value))
                        {
                            switch (Convert.ToString(value))
                            {
                                case @"t1":
                                    accType = IccDictionary.IODef_DO_Acc_Fert1Quantity;
                                    isFert = true;
                                    break;
                                case @"t2":
                                    accType = IccDictionary.IODef_DO_Acc_Fert2Quantity;
                                    isFert = true;
                                    break;
                                case @"t3":
                                    accType = IccDictionary.IODef_DO_Acc_Fert3Quantity;
                                    isFert = true;
                                    break;
                                case @"t4":
                                    accType = IccDictionary.IODef_DO_Acc_Fert4Quantity;
                                    isFert = true;
                                    break;
                            }
                        }
                        if (data.TryGetValue(@"tm", out value))
                        {
                            time = Convert.ToDateTime(value);
                            time = Utilities.FromUTC(time);
                        }
                        //convert volume units
                        Unit.Units volumeUnit = Unit.Units.Liter1;
                        // Used only when there is no project. Without a project the volume also
                        // stays in liters.
                        int decimalPlaces = 2;
                        Project project = ProjectBL.GetProject();
                        if (project != null)
                        {
                            if (isFert)
                            {
                                // The unit id from the project is cast directly to Unit.Units, so
                                // the conversion and the abbreviation lookup below use the same
                                // unit.
                                volumeUnit = (Unit.Units)project.FertQuantityUnit;
                                decimalPlaces = project.FertVolumeDecimalPlaces;
                            }
                            else
                            {
                                volumeUnit = (Unit.Units)project.WaterQuantityUnit;
                                decimalPlaces = project.WaterVolumeDecimalPlaces;
                            }
                        }
                        // Both values are converted from liters. Without a project the target is
                        // Liter1 itself, so the numbers stay as stored.
                        previous = UnitBL.Convert(Unit.Units.Liter1, volumeUnit, previous);
                        next = UnitBL.Convert(Unit.Units.Liter1, volumeUnit, next);
                        string unitText = string.Empty;
                        // No cache, or an unknown unit, leaves the abbreviation empty while the
                        // numbers are still shown.
                        if (CacheData.Cache != null)
                        {
                            Unit u = CacheData.Cache.GetUnit((int)volumeUnit);
                            if (u != null)
                                unitText = u.Abbreviation;
                        }
                        // The ValveAccChangeDetails format takes four arguments in this order:
                        // time, accumulator name, old value and new value.
                        string messageText = string.Format(IccDictionary.ValveAccChangeDetails,
                            Utilities.GetFormattedDateTime(time), accType,
                            Utilities.GetFormattedValue(previous, decimalPlaces, unitText),
                            Utilities.GetFormattedValue(next, decimalPlaces, unitText));
                        text = text.Replace(@"$details$", messageText);
                        // The verbatim string is the four characters [, backslash, n and ], as
                        // written in the resource text; each occurrence becomes a real line break.
                        text = text.Replace(@"[\n]", "\n");
                    }
                        break;
            }
            // "$status$" is also removed so the final pass in UpdateEventText cannot overwrite
            // anything with it.
            RemoveEntires (data, "status", "$status$");
            return text;
        }
        /// <summary>
        /// User events. $elementid$ shows the user name, with its description in parentheses, and
        /// "act" and "prs" volumes are converted like field unit volumes.
        /// </summary>
        private static string UpdateUserEventText(int elementId, EventTypeBL.EventCode eventType, 
            string text, Dictionary<string, object> data, bool formattedText, Dictionary<IccEntityType, Dictionary<int, ElementInfo>> mapElementInfo)
        {
            // Uses the element id when positive, otherwise the "U" data key. Either way a found
            // user removes the "u" and "U" keys.
            string userName = GetUserId(elementId, data, mapElementInfo);
            if (formattedText)
                userName = BoldText(userName, "Blue", "Transparent");
            text = text.Replace(@"$elementid$", userName);
            if (data != null)
            {
                if (data.ContainsKey("act") || data.ContainsKey("prs"))
                {
                    // The liter unit from the cache is the fallback. The project's water quantity
                    // unit replaces it only when the cache knows that unit.
                    Unit volumeUnit = CacheData.Cache.GetUnit((int)Unit.Units.Liter1);
                    Project p = ProjectBL.GetProject();
                    if (p != null)
                    {
                        Unit u = CacheData.Cache.GetUnit(p.WaterQuantityUnit);
                        if (u != null)
                            volumeUnit = u;
                    }
                    object value;
                    if (data.TryGetValue("act", out value))
                    {
                        double v = Convert.ToDouble(value);
                        v = UnitBL.Convert(Unit.Units.Liter1, volumeUnit, v);
                        string str = Utilities.GetFormattedValue(v, p != null ? p.WaterVolumeDecimalPlaces : 2, volumeUnit.Abbreviation);
                        str = GetValueString(str, formattedText);
                        text = text.Replace(@"$act$", str);
                    }
                    if (data.TryGetValue("prs", out value))
                    {
                        double v = Convert.ToDouble(value);
                        v = UnitBL.Convert(Unit.Units.Liter1, volumeUnit, v);
                        string str = Utilities.GetFormattedValue(v, p != null ? p.WaterVolumeDecimalPlaces : 2, volumeUnit.Abbreviation);
                        str = GetValueString(str, formattedText);
                        text = text.Replace(@"$prs$", str);
                    }
                }
            }
            RemoveEntires(data, "act", "prs");
            return text;
        }
        /// <summary>
        /// Domain events. The domain name from the "DN" key or the element id fills $elementid$,
        /// and "act" and "prs" are converted from liters to the project's water unit.
        /// </summary>
        private static string UpdateDomainEventText(int elementId, EventTypeBL.EventCode eventType,
            string text, Dictionary<string, object> data, bool formattedText, Dictionary<IccEntityType, Dictionary<int, ElementInfo>> mapElementInfo)
        {
            string domainName = GetElementId(elementId, IccEntityType.Domain, data, formattedText, mapElementInfo);
            text = text.Replace(@"$elementid$", domainName);
            if (data != null)
            {
                if (data.ContainsKey("act") || data.ContainsKey("prs"))
                {
                    Unit volumeUnit = CacheData.Cache.GetUnit((int)Unit.Units.Liter1);
                    Project p = ProjectBL.GetProject();
                    if (p != null)
                    {
                        Unit u = CacheData.Cache.GetUnit(p.WaterQuantityUnit);
                        if (u != null)
                            volumeUnit = u;
                    }
                    object value;
                    if (data.TryGetValue("act", out value))
                    {
                        double v = Convert.ToDouble(value);
                        v = UnitBL.Convert(Unit.Units.Liter1, volumeUnit, v);
                        string str = Utilities.GetFormattedValue(v, p != null ? p.WaterVolumeDecimalPlaces : 2, volumeUnit.Abbreviation);
                        str = GetValueString(str, formattedText);
                        text = text.Replace(@"$act$", str);
                    }
                    if (data.TryGetValue("prs", out value))
                    {
                        double v = Convert.ToDouble(value);
                        v = UnitBL.Convert(Unit.Units.Liter1, volumeUnit, v);
                        string str = Utilities.GetFormattedValue(v, p != null ? p.WaterVolumeDecimalPlaces : 2, volumeUnit.Abbreviation);
                        str = GetValueString(str, formattedText);
                        text = text.Replace(@"$prs$", str);
                    }
                }
            }
            RemoveEntires(data, "act", "prs");
            return text;
        }
        /// <summary>
        /// Calculated analog value events. Unlike the volume handlers, "act" and "prs" are shown
        /// unconverted, with the unit id from "unit" and the decimal places from "dp" stored
        /// alongside them in the event data.
        /// </summary>
        private static string UpdateCalcValueAnalogEventText(int elementId, EventTypeBL.EventCode eventType,
            string text, Dictionary<string, object> data, bool formattedText, Dictionary<IccEntityType, Dictionary<int, ElementInfo>> mapElementInfo)
        {
            string calcValueName = GetElementId(elementId, IccEntityType.CalcValueAnalog, data, formattedText, mapElementInfo);
            text = text.Replace("$elementid$", calcValueName);
            if (data != null)
            {
                if (data.ContainsKey("act") || data.ContainsKey("prs"))
                {
                    // Missing "unit" or "dp" keys leave 0. A unit id the cache does not return
                    // leaves the abbreviation empty, and 0 decimal places applies.
                    int unitId = 0, decimalPlaces = 0;
                    if (data.ContainsKey("unit") && data.TryGetValue("unit", out object value))
                        unitId = Convert.ToInt32(value);
                    if (data.ContainsKey("dp") && data.TryGetValue("dp", out value))
                        decimalPlaces = Convert.ToInt32(value);

                    string unitAbbreviation = string.Empty;
                    Unit unit = CacheData.Cache.GetUnit(unitId);
                    if (unit != null)
                        unitAbbreviation = unit.Abbreviation;

                    if (data.TryGetValue("act", out value))
                    {
                        string str = Utilities.GetFormattedValue(Convert.ToDouble(value), decimalPlaces, unitAbbreviation);
                        str = GetValueString(str, formattedText);
                        text = text.Replace("$act$", str);
                    }
                    if (data.TryGetValue("prs", out value))
                    {
                        string str = Utilities.GetFormattedValue(Convert.ToDouble(value), decimalPlaces, unitAbbreviation);
                        str = GetValueString(str, formattedText);
                        text = text.Replace("$prs$", str);
                    }
                }
            }
            // Removes "dp" and "unit" together with the values they describe.
            RemoveEntires(data, "act", "prs", "dp", "unit");
            return text;
        }
        /// <summary>
        /// Calculated digital value events only fill $elementid$, with the name from the element id
        /// or the "CVD" key.
        /// </summary>
        private static string UpdateCalcValueDigitalEventText(int elementId, EventTypeBL.EventCode eventType,
            string text, Dictionary<string, object> data, bool formattedText, Dictionary<IccEntityType, Dictionary<int, ElementInfo>> mapElementInfo)
        {
            string calcValueName = GetElementId(elementId, IccEntityType.CalcValueDigital, data, formattedText, mapElementInfo);
            text = text.Replace("$elementid$", calcValueName);
            return text;
        }
        /// <summary>
        /// Meter events. They fill the meter name and the Meter element type text, convert "act"
        /// and "prs" volumes, and for accumulator changes write $details$ from the previous and new
        /// values.
        /// </summary>
        private static string UpdateMeterEventText(int elementId, EventTypeBL.EventCode eventType, 
            string text, Dictionary<string, object> data, bool formattedText, Dictionary<IccEntityType, Dictionary<int,ElementInfo>> mapElementInfo)
        {
            string meterAddress = GetElementId(elementId, IccEntityType.MeterDI,
            data, formattedText, mapElementInfo);
            text = text.Replace(@"$elementid$", meterAddress);
            text = text.Replace("$elementtype$", IccDictionary.Meter);

            //update accumulation in meter fail event:
            object value;
            if (data != null)
            {
                // Volumes are stored in liters and converted to the project's water unit, with 2
                // decimals when no project exists.
                if (data.ContainsKey(@"act") || data.ContainsKey(@"prs"))
                {
                    Unit volumeUnit = CacheData.Cache.GetUnit((int)Unit.Units.Liter1);
                    Project p = ProjectBL.GetProject();
                    if (p != null)
                    {
                        Unit u = CacheData.Cache.GetUnit(p.WaterQuantityUnit);
                        if (u != null)
                            volumeUnit = u;
                    }
                    if (data.TryGetValue(@"act", out value))
                    {
                        double v = Convert.ToDouble(value);
                        v = UnitBL.Convert(Unit.Units.Liter1, volumeUnit, v);
                        string str = Utilities.GetFormattedValue(v, p != null ? p.WaterVolumeDecimalPlaces : 2, volumeUnit.Abbreviation);
                        str = GetValueString(str, formattedText);
                        text = text.Replace(@"$act$", str);
                    }
                    if (data.TryGetValue(@"prs", out value))
                    {
                        double v = Convert.ToDouble(value);
                        v = UnitBL.Convert(Unit.Units.Liter1, volumeUnit, v);
                        string str = Utilities.GetFormattedValue(v, p != null ? p.WaterVolumeDecimalPlaces : 2, volumeUnit.Abbreviation);
                        str = GetValueString(str, formattedText);
                        text = text.Replace(@"$prs$", str);
                    }
                }
            }
            // Meter accumulator change: "mt" true selects the fertiliser unit and decimals,
            // otherwise water is used. Values are stored in liters.
            if (data != null && eventType == EventTypeBL.EventCode.UserChangeAcc)
            {
                // "mt" true selects the fertiliser unit and decimals. A missing "pd" or "nd"
                // counts as 0.
                double previous = 0, next = 0;
                bool isFert = false;
                DateTime time = DateTime.MinValue;
                if (data.TryGetValue(@"pd", out value))
                    previous = Convert.ToDouble(value);
                if (data.TryGetValue(@"nd", out value))
                    next = Convert.ToDouble(value);
                // Convert.ToBoolean accepts a bool, a number (non-zero is true) or the strings
                // "True" and "False". Other strings throw FormatException.
                if (data.TryGetValue("mt", out value))
                    isFert = Convert.ToBoolean(value);
                if (data.TryGetValue(@"tm", out value))
                {
                    time = Convert.ToDateTime(value);
                    time = Utilities.FromUTC(time);
                }
                //convert volume units
                Unit.Units volumeUnit = Unit.Units.Liter1;
                int decimalPlaces = 2;
                Project project = ProjectBL.GetProject();
                if (project != null)
                {
                    if (isFert)
                    {
                        volumeUnit=(Unit.Units)project.FertQuantityUnit;
                        decimalPlaces= project.FertVolumeDecimalPlaces;
                    }
                    else
                    {
                        volumeUnit = (Unit.Units)project.WaterQuantityUnit;
                        decimalPlaces = project.WaterVolumeDecimalPlaces;
                    }
                }
                previous = UnitBL.Convert(Unit.Units.Liter1, volumeUnit, previous);
                next = UnitBL.Convert(Unit.Units.Liter1, volumeUnit, next);
                string unitText = string.Empty;
                if(CacheData.Cache!=null)
                {
                    Unit u = CacheData.Cache.GetUnit((int)volumeUnit);
                    if (u != null)
                        unitText = u.Abbreviation;
                }
                // MeterAccChangeDetails takes three arguments: time, old value and new value.
                // Unlike the valve version, it has no accumulator name.
                string messageText = string.Format(IccDictionary.MeterAccChangeDetails,
                    Utilities.GetFormattedDateTime(time),
                    Utilities.GetFormattedValue(previous, decimalPlaces,unitText),
                    Utilities.GetFormattedValue(next, decimalPlaces, unitText));
                text = text.Replace(@"$details$", messageText);
                text = text.Replace(@"[\n]", "\n");
            }
            // "$details$" is removed here as well, so the final pass does not replace anything
            // with a raw $details$ value.
            RemoveEntires(data, "act", "prs", "$details$");
            return text;
        }
        /// <summary>
        /// Virtual meter events. They follow the same steps as UpdateMeterEventText but write the
        /// VirtualMeter element type text and take the name from the "VM" key when the element id
        /// is 0.
        /// </summary>
        private static string UpdateVirtualMeterEventText(int elementId, EventTypeBL.EventCode eventType, 
            string text, Dictionary<string, object> data, bool formattedText, Dictionary<IccEntityType, Dictionary<int,ElementInfo>> mapElementInfo)
        {
            string virtualMeterAddress = GetElementId(elementId, IccEntityType.VirtualMeter,
                data, formattedText, mapElementInfo);
            text = text.Replace(@"$elementid$", virtualMeterAddress);
            text = text.Replace("$elementtype$", IccDictionary.VirtualMeter);

            //update accumulation in meter fail event:
            object value;
            if (data != null)
            {
                if (data.ContainsKey(@"act") || data.ContainsKey(@"prs"))
                {
                    Unit volumeUnit = CacheData.Cache.GetUnit((int)Unit.Units.Liter1);
                    Project p = ProjectBL.GetProject();
                    if (p != null)
                    {
                        Unit u = CacheData.Cache.GetUnit(p.WaterQuantityUnit);
                        if (u != null)
                            volumeUnit = u;
                    }
                    if (data.TryGetValue(@"act", out value))
                    {
                        double v = Convert.ToDouble(value);
                        v = UnitBL.Convert(Unit.Units.Liter1, volumeUnit, v);
                        string str = Utilities.GetFormattedValue(v, p != null ? p.WaterVolumeDecimalPlaces : 2, volumeUnit.Abbreviation);
                        str = GetValueString(str, formattedText);
                        text = text.Replace(@"$act$", str);
                    }
                    if (data.TryGetValue(@"prs", out value))
                    {
                        double v = Convert.ToDouble(value);
                        v = UnitBL.Convert(Unit.Units.Liter1, volumeUnit, v);
                        string str = Utilities.GetFormattedValue(v, p != null ? p.WaterVolumeDecimalPlaces : 2, volumeUnit.Abbreviation);
                        str = GetValueString(str, formattedText);
                        text = text.Replace(@"$prs$", str);
                    }
                }
            }
            // Accumulator changes use "mt" to choose between the fertiliser and water settings,
            // and format with MeterAccChangeDetails.
            if (data != null && eventType == EventTypeBL.EventCode.UserChangeAcc)
            {
                double previous = 0, next = 0;
                bool isFert = false;
                DateTime time = DateTime.MinValue;
                if (data.TryGetValue(@"pd", out value))
                    previous = Convert.ToDouble(value);
                if (data.TryGetValue(@"nd", out value))
                    next = Convert.ToDouble(value);
                if(data.TryGetValue("mt", out value))
                    isFert=Convert.ToBoolean(value);
                if (data.TryGetValue(@"tm", out value))
                {
                    time = Convert.ToDateTime(value);
                    time = Utilities.FromUTC(time);
                }
                //convert volume units
                Unit.Units volumeUnit = Unit.Units.Liter1;
                int decimalPlaces = 2;
                Project project = ProjectBL.GetProject();
                if (project != null)
                {
                    if (isFert)
                    {
                        volumeUnit = (Unit.Units)project.FertQuantityUnit;
                        decimalPlaces = project.FertVolumeDecimalPlaces;
                    }
                    else
                    {
                        volumeUnit = (Unit.Units)project.WaterQuantityUnit;
                        decimalPlaces = project.WaterVolumeDecimalPlaces;
                    }
                }
                previous = UnitBL.Convert(Unit.Units.Liter1, volumeUnit, previous);
                next = UnitBL.Convert(Unit.Units.Liter1, volumeUnit, next);
                string unitText = string.Empty;
                if (CacheData.Cache != null)
                {
                    Unit u = CacheData.Cache.GetUnit((int)volumeUnit);
                    if (u != null)
                        unitText = u.Abbreviation;
                }
                string messageText = string.Format(IccDictionary.MeterAccChangeDetails,
                    Utilities.GetFormattedDateTime(time),
                    Utilities.GetFormattedValue(previous, decimalPlaces,unitText),
                    Utilities.GetFormattedValue(next, decimalPlaces, unitText));
                text = text.Replace(@"$details$", messageText);
                text = text.Replace(@"[\n]", "\n");
            }
            // Unlike UpdateMeterEventText, "$details$" is not removed here.
            RemoveEntires(data, "act", "prs");
            return text;
        }
        /// <summary>
        /// Sensor events only fill $elementid$, with the name from the element id or the "SN" key.
        /// </summary>
        private static string UpdateSensorEventText(int elementId, EventTypeBL.EventCode eventType, 
            string text, Dictionary<string, object> data, bool formattedText, Dictionary<IccEntityType, Dictionary<int,ElementInfo>> mapElementInfo)
        {
            string sensorAddress = GetElementId(elementId,
                IccEntityType.SensorDI, data, formattedText, mapElementInfo);
            text = text.Replace(@"$elementid$", sensorAddress);
            return text;
        }
        /// <summary>
        /// Analog input events only fill $elementid$; the data key is "AI".
        /// </summary>
        private static string UpdateAnalogInputEventText(int elementId, EventTypeBL.EventCode eventType, 
            string text, Dictionary<string, object> data, bool formattedText, Dictionary<IccEntityType, Dictionary<int,ElementInfo>> mapElementInfo)
        {
            string address = GetElementId(elementId, IccEntityType.AnalogInput, 
                data, formattedText, mapElementInfo);
            text = text.Replace(@"$elementid$", address);
            return text;
        }
        /// <summary>
        /// Analog output events. The output name fills $elementid$, and the set-value events show
        /// "v" as a bold blue value when formatted.
        /// </summary>
        private static string UpdateAnalogOutputEventText(int elementId, EventTypeBL.EventCode eventType, 
            string text, Dictionary<string, object> data, bool formattedText, Dictionary<IccEntityType, Dictionary<int,ElementInfo>> mapElementInfo)
        {
            string address = GetElementId(elementId, IccEntityType.AnalogOutput,
                data, formattedText, mapElementInfo);
            text = text.Replace(@"$elementid$", address);
            switch (eventType)
            {
                case EventTypeBL.EventCode.AnalogOutputSetValueFailure:
                case EventTypeBL.EventCode.AnalogOutputSetValue:
                case EventTypeBL.EventCode.AnalogOutputSetValueByConditionProgram:
                    object value;
                    // "v" must be a string. Any other type becomes null, and GetValueString then
                    // returns empty, which removes $value$ from the text.
                    if(data.TryGetValue("v", out value))
                    {
                        string str = value as string;
                        str = GetValueString(str, formattedText);
                        text = text.Replace("$value$", str);
                    }
                    break;
            }
            // "v" is removed for every analog output event, whether or not the event used it.
            RemoveEntires(data, "v");
            return text;
        }
        /// <summary>
        /// NetProtect deviation events. The element name and user are filled here, and "dev" is
        /// shown as a percentage, a volume or a flow depending on the event code. UpdateEventText
        /// skips its final $key$ pass for this element type.
        /// </summary>
        private static string UpdateNetProtectEventText(int elementId, EventTypeBL.EventCode eventType, string text,
            Dictionary<string, object> data, bool formattedText, Dictionary<IccEntityType, Dictionary<int, ElementInfo>> mapElementInfo)
        {
            string netProtectAddress = GetElementId(elementId, IccEntityType.NetProtect,
                data, formattedText, mapElementInfo);
            text = text.Replace(@"$elementid$", netProtectAddress);
            // This reads the "U" key, which the user lookup in UpdateEventText may already have
            // removed. The user placeholders there are filled in any case.
            string userName = GetUserId(0, data, mapElementInfo);
            if (formattedText)
                text = text.Replace(@"$userid$", BoldText(userName, "Blue", "Transparent"));
            else
                text = text.Replace(@"$userid$", userName);

            object value;
            switch(eventType)
            {
                // Percent deviations are shown with one decimal place and a "%" suffix. No unit
                // conversion is done.
                case EventTypeBL.EventCode.NetProtectNegativeFlowPercentDevFailure:
                case EventTypeBL.EventCode.NetProtectPositiveFlowPercentDevFailure:
                case EventTypeBL.EventCode.NetProtectNegativeAccPercentDevFailure:
                case EventTypeBL.EventCode.NetProtectPositiveAccPercentDevFailure:
                case EventTypeBL.EventCode.NetProtectNegativeFlowPercentDevRecover:
                case EventTypeBL.EventCode.NetProtectPositiveFlowPercentDevRecover:
                case EventTypeBL.EventCode.NetProtectNegativeAccPercentDevRecover:
                case EventTypeBL.EventCode.NetProtectPositiveAccPercentDevRecover:
                    if(data.TryGetValue("dev", out value))
                    {
                        double v = Convert.ToDouble(value);
                        string str = Utilities.GetFormattedValue(v, 1, "%");
                        str = GetValueString(str, formattedText);
                        text = text.Replace("$dev$", str);
                    }
                    break;
                case EventTypeBL.EventCode.NetProtectNegativeAccDevFailure:
                case EventTypeBL.EventCode.NetProtectPositiveAccDevFailure:
                case EventTypeBL.EventCode.NetProtectNegativeAccDevRecover:
                case EventTypeBL.EventCode.NetProtectPositiveAccDevRecover:
                    // Accumulation deviations are volumes in liters, converted to the project's
                    // water quantity unit.
                    if(data.TryGetValue("dev", out value))
                    {
                        double v = Convert.ToDouble(value);
                        // Decimal places follow the project's water volume setting, or 2 without a
                        // project.
                        Unit volumeUnit = CacheData.Cache.GetUnit((int)Unit.Units.Liter1);
                        Project p = ProjectBL.GetProject();
                        if (p != null)
                        {
                            Unit u = CacheData.Cache.GetUnit(p.WaterQuantityUnit);
                            if (u != null)
                                volumeUnit = u;
                        }
                        v = UnitBL.Convert(Unit.Units.Liter1, volumeUnit, v);
                        string str = Utilities.GetFormattedValue(v, p != null ? p.WaterVolumeDecimalPlaces : 2, volumeUnit.Abbreviation);
                        str = GetValueString(str, formattedText);
                        text = text.Replace("$dev$", str);
                    }
                    break;
                case EventTypeBL.EventCode.NetProtectNegativeFlowDevFailure:
                case EventTypeBL.EventCode.NetProtectPositiveFlowDevFailure:
                case EventTypeBL.EventCode.NetProtectNegativeFlowDevRecover:
                case EventTypeBL.EventCode.NetProtectPositiveFlowDevRecover:
                    // Flow deviations are stored in liters per hour and converted to the project's
                    // water flow unit and decimals.
                    if (data.TryGetValue("dev", out value))
                    {
                        double v = Convert.ToDouble(value);
                        // The fallback unit is liters per hour, and the value is converted to the
                        // project's flow unit when the cache knows it.
                        Unit flowUnit = CacheData.Cache.GetUnit((int)Unit.Units.LiterPerHour);
                        Project p = ProjectBL.GetProject();
                        if (p != null)
                        {
                            Unit u = CacheData.Cache.GetUnit(p.WaterFlowUnit);
                            if (u != null)
                                flowUnit = u;
                        }
                        v = UnitBL.Convert(Unit.Units.LiterPerHour, flowUnit, v);
                        string str = Utilities.GetFormattedValue(v, p != null ? p.WaterFlowDecimalPlaces : 2, flowUnit.Abbreviation);
                        str = GetValueString(str, formattedText);
                        text = text.Replace("$dev$", str);
                    }
                    break;
            }
            return text;
        }
        /// <summary>
        /// Crop type factor events. They build a period text from "month", "week" or "date" and
        /// show the "factor" percentage followed by that period. The final $key$ pass in
        /// UpdateEventText is skipped for this element type.
        /// </summary>
        private static string UpdateCropTypeEventText(int elementId, EventTypeBL.EventCode eventType, string text,
            Dictionary<string, object> data, bool formattedText, Dictionary<IccEntityType, Dictionary<int, ElementInfo>> mapElementInfo)
        {
            string cropTypeAddress = GetElementId(elementId, IccEntityType.CropType,
                data, formattedText, mapElementInfo);
            text = text.Replace(@"$elementid$", cropTypeAddress);
            string userName = GetUserId(0, data, mapElementInfo);
            switch(eventType)
            {
                case EventTypeBL.EventCode.CropTypeFactorChangedByUser:
                case EventTypeBL.EventCode.CropTypeFactorChangedByConditionProgram:
                    object value;
                    string date = string.Empty;
                    // When several period keys are present, later checks overwrite the text, so
                    // "date" beats "week", which beats "month". Each value is converted to local
                    // time, which depends on the DateTime Kind it carries.
                    if (data.TryGetValue("month", out value))
                    {
                        DateTime t = Convert.ToDateTime(value);
                        t = t.ToLocalTime();
                        date = string.Format("{0} {1}-{2}", IccDictionary.ForMonth, t.Month, t.Year);
                    }
                    // The week text shows the start date and the date seven days later, both in
                    // the current culture's short date format.
                    if (data.TryGetValue("week", out value))
                    {
                        DateTime t1 = Convert.ToDateTime(value);
                        t1 = t1.ToLocalTime();
                        DateTime t2 = t1.AddDays(7);
                        date = string.Format("{0} {1}-{2}", IccDictionary.ForWeek, t1.ToShortDateString(), t2.ToShortDateString());
                    }
                    if (data.TryGetValue("date", out value))
                    {
                        DateTime t = Convert.ToDateTime(value);
                        t = t.ToLocalTime();
                        date = string.Format("{0} {1}", IccDictionary.ForDate, t.ToShortDateString());
                    }
                    
                    // The factor is shown as a whole percentage. A negative factor is shown as the
                    // empty-value message instead, followed by the period text.
                    if (data.TryGetValue("factor", out value))
                    {
                        double v = Convert.ToDouble(value);
                        string str = Utilities.GetFormattedValue(v, 0, "%");
                        if(v < 0)
                            str = IccDictionary.Messages_ErrorEmptyValue;
                        str = str + " " + date;
                        str = GetValueString(str, formattedText);
                        text = text.Replace(@"$value$", str);
                    }
                    if (formattedText)
                        text = text.Replace(@"$userid$", BoldText(userName, "Blue", "Transparent"));
                    else
                        text = text.Replace(@"$userid$", userName);
                    break;
                case EventTypeBL.EventCode.CropTypeUserUpdatePrograms:
                    if (formattedText)
                        text = text.Replace(@"$userid$", BoldText(userName, "Blue", "Transparent"));
                    else
                        text = text.Replace(@"$userid$", userName);
                    break;
            }
            // Only "factor" is removed. The period keys stay in data, but the final pass is off
            // for crop types.
            RemoveEntires(data, "factor");
            return text;
        }
        /// <summary>
        /// Weather station events only fill $elementid$, with the name from the element id or the
        /// "WS" key.
        /// </summary>
        private static string UpdateWeatherStationEventText(int elementId, EventTypeBL.EventCode eventType,
            string text, Dictionary<string, object> data, bool formattedText, Dictionary<IccEntityType, Dictionary<int, ElementInfo>> mapElementInfo)
        {
            string weatherStationAddress = GetElementId(elementId, IccEntityType.WeatherStation,
                data, formattedText, mapElementInfo);
            text = text.Replace(@"$elementid$", weatherStationAddress);
            return text;
        }
        /// <summary>
        /// Operational domain events. The name and user are filled, factor changes show a whole
        /// percentage, and suspensions show the "until" time.
        /// </summary>
        private static string UpdateOperationalDomainEventText(int elementId, EventTypeBL.EventCode eventType,
            string text, Dictionary<string, object> data, bool formattedText, Dictionary<IccEntityType, Dictionary<int, ElementInfo>> mapElementInfo)
        {
            string operationalDomainAddress = GetElementId(elementId, IccEntityType.OperationalDomain,
                data, formattedText, mapElementInfo);
            text = text.Replace(@"$elementid$", operationalDomainAddress);
            string userName = GetUserId(0, data, mapElementInfo);
            if (formattedText)
                text = text.Replace(@"$userid$", BoldText(userName, "Blue", "Transparent"));
            else
                text = text.Replace(@"$userid$", userName);
            object value;
            switch(eventType)
            {
                case EventTypeBL.EventCode.OperationalDomainFactorChanged:
                case EventTypeBL.EventCode.OperationalDomainFactorChangedByConditionProgram:
                    if(data.TryGetValue("factor", out value))
                    {
                        string str = Utilities.GetFormattedValue(Convert.ToDouble(value), 0, "%");
                        str = GetValueString(str, formattedText);
                        text = text.Replace(@"$value$", str);
                    }
                    break;
                case EventTypeBL.EventCode.OperationalDomainSuspended:
                    // "until" must be a DateTime. It is printed with its default ToString and no
                    // UTC conversion, unlike the fertiliser pump suspension time.
                    if(data.TryGetValue("until", out value) && value is DateTime)
                    {
                        DateTime t = (DateTime)value;
                        string str = t.ToString();
                        str = GetValueString(str, formattedText);
                        text = text.Replace("$until$", str);
                    }
                    break;
                case EventTypeBL.EventCode.OperationalDomainStopped:
                    break;
            }
            // Removes both keys whichever event occurred, so the final pass cannot write them into
            // the text again.
            RemoveEntires(data, "until", "factor");
            return text;
        }
        /// <summary>
        /// SMS events. For equipment and service errors, the raw "$response$" is translated by
        /// SmsBL into a message and details. For every SMS event, sender, message and error lines
        /// are then appended.
        /// </summary>
        private static string UpdateSMSMessageEventText(EventTypeBL.EventCode eventType, string text, 
            Dictionary<string, object> data, bool formattedText, Dictionary<IccEntityType, Dictionary<int,ElementInfo>> mapElementInfo)
        {
            //update text and detail in equipment error
            switch(eventType)
            {
                case EventTypeBL.EventCode.SMSEquipmentError:
                case EventTypeBL.EventCode.SMSMessageServiceError:
                    object value;
                    // The null check covers only this case. The code below reads data without one.
                    if(data != null && data.TryGetValue("$response$", out value))
                    {
                        string res = value as string;
                        string smsMsg = string.Empty;
                        string smsDetails = string.Empty;
                        if (res != null)
                        {
                            // Service errors and equipment errors use different SmsBL
                            // translations. Both fill smsMsg and smsDetails, which replace
                            // $message$ and both detail spellings.
                            if(eventType == EventTypeBL.EventCode.SMSMessageServiceError)
                                SmsBL.TranslateMessageServiceErrorMessage(res, out smsMsg, out smsDetails);
                            else
                                SmsBL.TranslateEquipmentErrorMessage(res, out smsMsg, out smsDetails);

                        }
                        else
                            res = "No Response!!";
                        // A null response shows the fixed text "No Response!!", and the message
                        // and detail placeholders become empty.
                        text = text.Replace(@"$response$", res);
                        text = text.Replace(@"$message$", smsMsg);
                        text = text.Replace(@"$details$", smsDetails);
                        text = text.Replace(@"$detail$", smsDetails);
                    }
                    break;
            }
            // Unlike the email path, "$statuscode$" is not removed first, so it can still supply
            // the error line when "$detail$" is empty.
            string detailsText = GetEmailMessageDetails(data, formattedText, mapElementInfo);
            if (!string.IsNullOrEmpty(detailsText))
                text = text + "\n" + detailsText;
            if (!data.ContainsKey("$detail$"))
                text = text.Replace(@"$detail$", string.Empty);
            if (!data.ContainsKey("$details$"))
                text = text.Replace(@"$details$", string.Empty);
            return text;
        }
        /// <summary>
        /// Status badge: bold white on orange when formatted. A blank status returns empty so the
        /// placeholder vanishes.
        /// </summary>
        private static string GetStatusString(string status, bool formattedText)
        {
            if (string.IsNullOrWhiteSpace(status))
                return string.Empty;
            if (formattedText)
                status = BoldText(status, "White", "#F17D00");
            return status;
        }
        /// <summary>
        /// Value badge: bold blue on a transparent background when formatted. A blank value returns
        /// empty.
        /// </summary>
        private static string GetValueString(string value, bool formattedText)
        {
            if (string.IsNullOrWhiteSpace(value))
                return string.Empty;
            if (formattedText)
                value = BoldText(value, "Blue", "Transparent");
            return value;
        }
        private static void Replace(string text,
            string textPlaceholder, string textToReplace)
        {
            if (text == null)
                return;
            if (!text.Contains(textPlaceholder))
                return;
            text = text.Replace(textPlaceholder, textToReplace);
        }
        private static string GetFormattedElementId(string elementId, int accessId, string elementDescription)
        {
            elementId = BoldText(elementId, "White", "#48855F");
            string accessIdStr = string.Empty;
            if (accessId != 0)
                accessIdStr = string.Format("{0} {1}", IccDictionary.AccessId, accessId);
            string elementTooltip = string.Empty;
            if (!string.IsNullOrWhiteSpace(elementDescription))
                elementTooltip = elementDescription;
            if (!string.IsNullOrWhiteSpace(accessIdStr))
            {
                if (!string.IsNullOrWhiteSpace(elementTooltip))
                    elementTooltip += " ";
                elementTooltip += accessIdStr;
            }
            elementId = AddToolTip(elementId, elementTooltip);
            return elementId;
        }
        /// <summary>
        /// Resolves an element's display name from the index. A non-positive id is read from the
        /// type's placeholder key in data, and that key is then removed. Formatted names get a bold
        /// white badge on green, or on blue for a secondary element, with a tooltip of description
        /// and access id.
        /// </summary>
        private static string GetElementId(int elementId, IccEntityType type, Dictionary<string, object> data, bool formattedText, Dictionary<IccEntityType, Dictionary<int,ElementInfo>> mapElementInfo, bool secondary=false)
        {
            int accessId = 0;
            string elementIdStr = string.Empty;
            string description = string.Empty;
            if (mapElementInfo == null)
                return string.Empty;
            if (!mapElementInfo.ContainsKey(type))
                return string.Empty;
            // Only here does a non-positive id fall back to data. If the stored value is missing,
            // is not a boxed int, or is itself 0 or less, the result is empty.
            if (elementId <= 0)
            {
                string key = GetElementPlaceholder(type);
                if (!GetValueFromData(data, key, out elementId))
                    return string.Empty;
                // The key is removed only after a successful read, so the final pass in
                // UpdateEventText cannot see the raw id.
                data.Remove(key);
                if (elementId <= 0)
                    return string.Empty;
            }
            if (!mapElementInfo[type].ContainsKey(elementId))
                return string.Empty;
            ElementInfo ei = mapElementInfo[type][elementId];
            if (ei == null)
                return string.Empty;
            description = ei.Description;
            elementIdStr = ei.Name;
            accessId = ei.AccessId;
            // Example: Name "ML-3", Description "North field", AccessId 12 gives a bold badge with
            // the tooltip "North field", a space, the AccessId resource text, a space and 12.
            // AccessId 0 leaves the access part out.
            if (formattedText)
            {
                if(!secondary)
                    elementIdStr = BoldText(elementIdStr, "White", "#48855F");
                else
                    elementIdStr = BoldText(elementIdStr, "White", "blue");
                string accessIdStr = string.Empty;
                if (accessId != 0)
                    accessIdStr = string.Format("{0} {1}", IccDictionary.AccessId, accessId);
                string elementTooltip = string.Empty;
                if (!string.IsNullOrWhiteSpace(description))
                    elementTooltip = description;
                if(!string.IsNullOrWhiteSpace(accessIdStr))
                {
                    if (!string.IsNullOrWhiteSpace(elementTooltip))
                        elementTooltip += " ";
                    elementTooltip += accessIdStr;
                }
                elementIdStr = AddToolTip(elementIdStr, elementTooltip);
            }
            return elementIdStr;
        }
        /// <summary>
        /// Adds a ToolTip attribute to the first Run tag in the string, right after
        /// "[STARTNODE]Run". Example: [STARTNODE]Run FontWeight=... becomes [STARTNODE]Run
        /// ToolTip=[QUOTE]North field[QUOTE] FontWeight=....
        /// </summary>
        private static string AddToolTip(string elementId, string tooltipString)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(startToken);
            sb.Append("Run");
            string searchText = sb.ToString();
            // Text without a Run tag, such as plain or blank text left unwrapped by BoldText, is
            // returned unchanged.
            int index = elementId.IndexOf(searchText);
            if (index < 0)
                return elementId;
            if(!string.IsNullOrWhiteSpace(tooltipString))
            {
                sb = new StringBuilder();
                sb.AppendFormat(" ToolTip={0}{1}{0}", quoteToken, tooltipString);
                // A blank tooltip adds nothing, so no empty ToolTip attribute is written.
                elementId = elementId.Insert(index + searchText.Length, sb.ToString());
            }
            return elementId;
        }
        /// <summary>
        /// Main line events. The line name fills both $elementid$ and $mainlineid$. For
        /// uncontrolled fertilisation the pump from the "PM" key is added in the secondary blue
        /// style.
        /// </summary>
        private static string UpdateMainLineEventText(int elementId, EventTypeBL.EventCode eventType, 
            string text, Dictionary<string, object> data, bool formattedText, Dictionary<IccEntityType, Dictionary<int,ElementInfo>> mapElementInfo)
        {
            string mainLineId = GetElementId(elementId, IccEntityType.MainLine,
                data, formattedText, mapElementInfo);
            text = text.Replace(@"$elementid$", mainLineId);
            text = text.Replace(@"$mainlineid$", mainLineId);
            switch (eventType)
            {
                case EventTypeBL.EventCode.MainLineUncontrolledFert:
                    // Element id 0 makes the pump come from data, and secondary true gives it a
                    // blue background, which sets it apart from the main line badge.
                    string fertPumpId = GetElementId(0, IccEntityType.FertPump, data, formattedText, mapElementInfo, true);
                    text = text.Replace(@"$fertpumpid$", fertPumpId);
                    break;
                case EventTypeBL.EventCode.MainLineBurstAlarm:
                    break;
                case EventTypeBL.EventCode.MainLineUncontrolled:
                    break;
                case EventTypeBL.EventCode.MainLineStillUncontrolled:
                    break;
            }
            return text;
        }
        /// <summary>
        /// Fertiliser pump events. The pump name fills $elementid$ and $fertpumpid$. Unopened pumps
        /// also name the irrigation program, and suspensions show the "until" time converted from
        /// UTC.
        /// </summary>
        private static string UpdateFertPumpEventText(int elementId, EventTypeBL.EventCode eventType,
            string text, Dictionary<string, object> data, bool formattedText, Dictionary<IccEntityType, Dictionary<int,ElementInfo>> mapElementInfo)
        {
            string fertPumpPumpId = GetElementId(elementId, IccEntityType.FertPump, data, formattedText, mapElementInfo);
            text = text.Replace(@"$elementid$", fertPumpPumpId);
            text = text.Replace(@"$fertpumpid$", fertPumpPumpId);
            object value;
            switch (eventType)
            {
                case EventTypeBL.EventCode.FertPumpUnOpened:
                    // The program text is built unformatted and bolded here as a whole. Its
                    // tooltip logic is used only when GetProgramId formats the text itself.
                    string programId = GetProgramId(0, data, false, mapElementInfo);
                    if (formattedText)
                        text = text.Replace(@"$programid$", BoldText(programId, "White", "#48855F"));
                    else
                        text = text.Replace(@"$programid$", programId);
                    break;
                case EventTypeBL.EventCode.FertPumpSuspended:
                    // Only a DateTime value is shown. Anything else leaves $until$ in the text.
                    if (data.TryGetValue("until", out value) && value is DateTime)
                    {
                        string str = Utilities.FromUTC((DateTime)value).ToString();
                        str = GetValueString(str, formattedText);
                        text = text.Replace("$until$", str);
                    }
                    break;
                case EventTypeBL.EventCode.FertPumpStopped:
                    break;
                case EventTypeBL.EventCode.FertPumpResumed:
                    break;
                case EventTypeBL.EventCode.FertPumpResumedAutomatically:
                    break;
            }
            return text;
        }
        private static string UpdateFertTankEventText(int elementId, EventTypeBL.EventCode eventType, 
            string text, Dictionary<string, object> data, bool formattedText, Dictionary<IccEntityType,Dictionary<int,ElementInfo>> mapElementInfo)
        {
            // Fertiliser tank events. The tank name fills two placeholders, and up to three stored
            // liter amounts, "value", "currentvolume" and "fillvolume", are converted with the
            // project's fertiliser settings.
            string fertTankId = GetElementId(elementId, IccEntityType.FertTank, data, formattedText, mapElementInfo);
            text = text.Replace(@"$elementid$", fertTankId);
            text = text.Replace(@"$ferttankid$", fertTankId);
            string volumeUnitText = string.Empty;
            Unit.Units volumeUnit = Unit.Units.Liter1;
            // Uses the project's fertiliser quantity unit. No project or an unknown unit leaves the
            // values in liters with no abbreviation and two decimals.
            Project p = ProjectBL.GetProject();
            Unit u = p != null ? CacheData.Cache.GetUnit(p.FertQuantityUnit) : null;
            if (u != null)
            {
                volumeUnitText = u.Abbreviation;
                // The cached unit's id is cast to Unit.Units, so the conversion target matches the
                // abbreviation shown.
                volumeUnit = (Unit.Units)u.Id;
            }
            object value;
            // Each key fills its own placeholder: "value" fills $value$, "currentvolume" fills
            // $currentquantity$ and "fillvolume" fills $filledquantity$. The keys are not removed.
            if(data.TryGetValue("value", out value))
            {
                double v = Convert.ToDouble(value);
                v = UnitBL.Convert(Unit.Units.Liter1, volumeUnit, v);
                string str = Utilities.GetFormattedValue(v, p != null ? p.FertVolumeDecimalPlaces : 2, volumeUnitText);
                str = GetValueString(str, formattedText);
                text = text.Replace(@"$value$", str);
            }
            if (data.TryGetValue("currentvolume", out value))
            {
                double v = Convert.ToDouble(value);
                v = UnitBL.Convert(Unit.Units.Liter1, volumeUnit, v);
                string str = Utilities.GetFormattedValue(v, p != null ? p.FertVolumeDecimalPlaces : 2, volumeUnitText);
                str = GetValueString(str, formattedText);
                text = text.Replace(@"$currentquantity$",  str);
            }
            if (data.TryGetValue("fillvolume", out value))
            {
                double v = Convert.ToDouble(value);
                v = UnitBL.Convert(Unit.Units.Liter1, volumeUnit, v);
                string str = Utilities.GetFormattedValue(v, p != null ? p.FertVolumeDecimalPlaces : 2, volumeUnitText);
                str=GetValueString(str, formattedText);
                text = text.Replace(@"$filledquantity$", str);
            }
            return text;
        }
        /// <summary>
        /// Filter program events only fill $filterprogramid$, with the name from the element id or
        /// the "FL" key.
        /// </summary>
        private static string UpdateFilterProgramEventText(int elementId, EventTypeBL.EventCode eventType, 
            string text, Dictionary<string, object> data, bool formattedText, Dictionary<IccEntityType, Dictionary<int,ElementInfo>> mapElementInfo)
        {
            string filterProgramId = GetElementId(elementId, IccEntityType.FilterProgram, data, formattedText, mapElementInfo);
            text = text.Replace(@"$filterprogramid$", filterProgramId);
            switch (eventType)
            {
                case EventTypeBL.EventCode.FilterProgramDPMaxFlushing:
                    break;
            }
            return text;
        }
        /// <summary>
        /// Irrigation program events. The program name, prefixed with its group name, fills
        /// $programid$ and $elementid$. Most event codes also show the remaining quantity and the
        /// flow. A database problem names a field unit, an unopened fertiliser pump names the pump,
        /// and a control method change names the new control type.
        /// </summary>
        private static string UpdateIrrigationProgramEventText(int elementId, EventTypeBL.EventCode eventType, 
            string text, Dictionary<string, object> data, bool formattedText, Dictionary<IccEntityType, Dictionary<int,ElementInfo>> mapElementInfo)
        {
            string remainWater = string.Empty,
                flow = string.Empty;
            // values is the same dictionary as data, not a copy, so the remain-water and flow
            // helpers remove keys from data as well.
            Dictionary<string, object> values = data;
            string programId = GetProgramId(elementId, data, formattedText, mapElementInfo);
            text = text.Replace(@"$programid$", programId);
            text = text.Replace(@"$elementid$", programId);
            switch (eventType)
            {
                // GetProgramRemainWater and GetProgramFlow each consume their keys. A second call
                // for the same event would see defaults, so each case calls them once.
                case EventTypeBL.EventCode.IrrigationProgramFinished:
                    remainWater = GetProgramRemainWater(values);
                    flow = GetProgramFlow(values);
                    remainWater = GetValueString(remainWater, formattedText);
                    text = text.Replace(@"$remainwater$", remainWater);
                    flow = GetValueString(flow, formattedText);
                    text = text.Replace(@"$flow$", flow);
                    break;
                case EventTypeBL.EventCode.IrrigationProgramStarted:
                    remainWater = GetProgramRemainWater(values);
                    remainWater = GetValueString(remainWater, formattedText);
                    text = text.Replace(@"$remainwater$", remainWater);
                    flow = GetProgramFlow(values);
                    flow = GetValueString(flow, formattedText);
                    text = text.Replace(@"$flow$", flow);
                    break;
                case EventTypeBL.EventCode.IrrigationProgramHighFlowAlarm:
                    remainWater = GetProgramRemainWater(values);
                    remainWater = GetValueString(remainWater, formattedText);
                    text = text.Replace(@"$remainwater$", remainWater);
                    flow = GetProgramFlow(values);
                    flow = GetValueString(flow, formattedText);
                    text = text.Replace(@"$flow$", flow);
                    break;
                case EventTypeBL.EventCode.IrrigationProgramLowFlowAlarm:
                    remainWater = GetProgramRemainWater(values);
                    flow = GetProgramFlow(values);
                    remainWater = GetValueString(remainWater, formattedText);
                    text = text.Replace(@"$remainwater$", remainWater);
                    flow = GetValueString(flow, formattedText);
                    text = text.Replace(@"$flow$", flow);
                    break;
                case EventTypeBL.EventCode.IrrigationProgramUnOpenedAlarm:
                    remainWater = GetProgramRemainWater(values);
                    flow = GetProgramFlow(values);
                    remainWater = GetValueString(remainWater, formattedText);
                    text = text.Replace(@"$remainwater$", remainWater);
                    flow = GetValueString(flow, formattedText);
                    text = text.Replace(@"$flow$", flow);
                    break;
                case EventTypeBL.EventCode.IrrigationProgramUnOpenedFertAlarm:
                    remainWater = GetProgramRemainWater(values);
                    flow = GetProgramFlow(values);
                    remainWater = GetValueString(remainWater, formattedText);
                    text = text.Replace(@"$remainwater$", remainWater);
                    flow = GetValueString(flow, formattedText);
                    text = text.Replace(@"$flow$", flow);
                    break;
                case EventTypeBL.EventCode.IrrigationProgramStopCommFail:
                    remainWater = GetProgramRemainWater(values);
                    flow = GetProgramFlow(values);
                    remainWater = GetValueString(remainWater, formattedText);
                    text = text.Replace(@"$remainwater$", remainWater);
                    flow = GetValueString(flow, formattedText);
                    text = text.Replace(@"$flow$", flow);
                    break;
                case EventTypeBL.EventCode.IrrigationProgramStoppedStopTime:
                    remainWater = GetProgramRemainWater(values);
                    flow = GetProgramFlow(values);
                    remainWater = GetValueString(remainWater, formattedText);
                    text = text.Replace(@"$remainwater$", remainWater);
                    flow = GetValueString(flow, formattedText);
                    text = text.Replace(@"$flow$", flow);
                    break;
                case EventTypeBL.EventCode.IrrigationProgramWaitCommFail:
                    remainWater = GetProgramRemainWater(values);
                    flow = GetProgramFlow(values);
                    remainWater = GetValueString(remainWater, formattedText);
                    text = text.Replace(@"$remainwater$", remainWater);
                    flow = GetValueString(flow, formattedText);
                    text = text.Replace(@"$flow$", flow);
                    break;
                case EventTypeBL.EventCode.IrrigationProgramDatabaseProblem:
                    // The field unit is looked up with the program's element id. With id 0 it is
                    // read from the "FU" key.
                    string fieldUnitId = GetFieldUnitId(elementId, data, formattedText, mapElementInfo);
                    text = text.Replace(@"$fieldunit$", fieldUnitId);
                    break;
                case EventTypeBL.EventCode.IrrigationProgramWaiting:
                    remainWater = GetProgramRemainWater(values);
                    flow = GetProgramFlow(values);
                    remainWater = GetValueString(remainWater, formattedText);
                    text = text.Replace(@"$remainwater$", remainWater);
                    flow = GetValueString(flow, formattedText);
                    text = text.Replace(@"$flow$", flow);
                    break;
                case EventTypeBL.EventCode.IrrigationProgramStopped:
                    remainWater = GetProgramRemainWater(values);
                    flow = GetProgramFlow(values);
                    remainWater = GetValueString(remainWater, formattedText);
                    text = text.Replace(@"$remainwater$", remainWater);
                    flow = GetValueString(flow, formattedText);
                    text = text.Replace(@"$flow$", flow);
                    break;
                case EventTypeBL.EventCode.FertPumpUnOpened:
                    // The pump text is built unformatted and bolded here as one badge.
                    string fertPumpId = GetFertPumpId(0, data, false, mapElementInfo);
                    if (formattedText)
                        text = text.Replace(@"$fertpumpid$", BoldText(fertPumpId, "White", "#48855F"));
                    else
                        text = text.Replace(@"$fertpumpid$", fertPumpId);
                    break;
                case EventTypeBL.EventCode.IrrigationProgramScheduledTaskChangeControlMethod:
                    string controlType = string.Empty;
                    // The stored value is converted to an int and cast to
                    // IrrigationProgramBL.ControlTypes. A value without a case leaves the text
                    // empty, and the placeholder then disappears.
                    if(values.ContainsKey("$controltype$"))
                    {
                        switch ((IrrigationProgramBL.ControlTypes)Convert.ToInt32(values["$controltype$"]))
                        {
                            case IrrigationProgramBL.ControlTypes.Manual:
                                controlType = IccDictionary.IrrigationProgramDef_ControlType_Manual;
                                break;
                            case IrrigationProgramBL.ControlTypes.SemiAutomatic:
                                controlType = IccDictionary.IrrigationProgramDef_ControlType_SemiAutomatic;
                                break;
                            case IrrigationProgramBL.ControlTypes.Automatic:
                                controlType = IccDictionary.IrrigationProgramDef_ControlType_Automatic;
                                break;
                            case IrrigationProgramBL.ControlTypes.DailyDepth:
                                controlType = IccDictionary.IrrigationProgramDef_ControlType_DailyDepth;
                                break;
                        }
                    }
                    if (formattedText)
                        text = text.Replace(@"$controltype$", BoldText(controlType, "White", "#48855F"));
                    else
                        text = text.Replace(@"$controltype$", controlType);

                    break;
            }
            return text;
        }
        /// <summary>
        /// Dummy flag events. The flag name fills $elementid$, and status changes show On or Off as
        /// a badge.
        /// </summary>
        private static string UpdateDummyFlagEventText(int elementId, EventTypeBL.EventCode eventType, 
            string text, Dictionary<string, object> data, bool formattedText, Dictionary<IccEntityType, Dictionary<int,ElementInfo>> mapElementInfo)
        {
            string flagAddress = GetElementId(elementId, IccEntityType.DummyFlag,
                data, formattedText, mapElementInfo);
            text = text.Replace(@"$elementid$", flagAddress);
            switch (eventType)
            {
                case EventTypeBL.EventCode.DummyFlagStatusChanged:
                    object value;
                    bool status = false;
                    string str = string.Empty;
                    // A non-boolean "status" counts as false. The key is not removed afterwards.
                    if(data.TryGetValue("status", out value))
                    {
                        if (value is bool)
                            status = (bool)value;
                        if (status)
                            str = IccDictionary.On;
                        else
                            str = IccDictionary.Off;
                        str = GetStatusString(str, formattedText);
                        text = text.Replace(@"$status$", str);
                    }
                    break;
            }
            return text;
        }
        /// <summary>
        /// External flag events only fill $elementid$, with the name from the element id or the
        /// "EF" key.
        /// </summary>
        private static string UpdateExternalFlagEventText(int elementId, EventTypeBL.EventCode eventType,
            string text, Dictionary<string, object> data, bool formattedText, Dictionary<IccEntityType, Dictionary<int,ElementInfo>> mapElementInfo)
        {
            string flagAddress = GetElementId(elementId, IccEntityType.ExternalFlag,
                data, formattedText, mapElementInfo);
            text = text.Replace(@"$elementid$", flagAddress);
            return text;
        }
        /// <summary>
        /// Logic flag events. The flag name fills $elementid$, and status changes show On or Off as
        /// a badge.
        /// </summary>
        private static string UpdateLogicFlagEventText(int elementId, EventTypeBL.EventCode eventType,
            string text, Dictionary<string, object> data, bool formattedText, Dictionary<IccEntityType, Dictionary<int,ElementInfo>> mapElementInfo)
        {
            string flagAddress = GetElementId(elementId, IccEntityType.LogicFlag,
                data, formattedText, mapElementInfo);
            text = text.Replace(@"$elementid$", flagAddress);
            switch (eventType)
            {
                case EventTypeBL.EventCode.LogicFlagStatusChanged:
                    object value;
                    bool status = false;
                    if(data.TryGetValue("status", out value))
                    {
                        if (value is bool)
                            status = (bool)value;
                        string str = string.Empty;
                        if (status)
                            str = IccDictionary.On;
                        else
                            str = IccDictionary.Off;
                        str = GetStatusString(str, formattedText);
                        text = text.Replace(@"$status$", str);
                    }
                    break;
            }
            return text;
        }
        /// <summary>
        /// Builds up to three lines: "User: name", the sending-message label with the message, and
        /// "Error: detail", each included only when non-empty and joined by line breaks. With no
        /// values at all the result is empty, and the callers then append nothing.
        /// </summary>
        private static string GetEmailMessageDetails(Dictionary<string, object> data, 
            bool formattedText, Dictionary<IccEntityType, Dictionary<int, ElementInfo>> mapElementInfo)
        {
            string detailText = string.Empty;
            string message = string.Empty;
            string user = string.Empty;
            object value;
            // "$detail$" wins. "$statuscode$" is only the fallback, and a non-string value in
            // either key is treated as empty.
            if (data.TryGetValue("$detail$", out value))
                detailText = value as string;
            if(string.IsNullOrEmpty(detailText))
            {
                if (data.TryGetValue("$statuscode$", out value))
                    detailText = value as string;
            }
            // The SMS error code names NotMatchDNMask and SMSServiceBitNotEnabled are replaced
            // with readable texts. Any other detail is shown as stored.
            if (detailText == SYTAREX.SMS.SMSErrorCode.NotMatchDNMask.ToString())
                detailText = IccDictionary.UserDef_CellPhone + " " + IccDictionary.Messages_ErrorEmptyValue;
            else if(detailText == SYTAREX.SMS.SMSErrorCode.SMSServiceBitNotEnabled.ToString())
                detailText = IccDictionary.ProjectDef_SMS_Warning_NotEnabled;
            if (data.TryGetValue("$message$", out value))
                message = value as string;
            if (data.TryGetValue("$user$", out value))
                user = value as string;
            string eventDetailText = string.Empty;
            if (!string.IsNullOrEmpty(user))
                eventDetailText = IccDictionary.User + ": " + user;
            if (!string.IsNullOrEmpty(message))
            {
                if (!string.IsNullOrEmpty(eventDetailText))
                    eventDetailText += "\n";
                eventDetailText = eventDetailText + SytarexDictionary.SMS_Message_SendingMessage + ": " + message;
            }
            if (!string.IsNullOrEmpty(detailText))
            {
                if (!string.IsNullOrEmpty(eventDetailText))
                    eventDetailText += "\n";
                eventDetailText = eventDetailText + IccDictionary.Error + ": " + detailText;
            }
            return eventDetailText;
        }
        /// <summary>
        /// Resolves a remote unit's name through GetElementInfo, which reads the type's data key
        /// only when the id is exactly 0. Formatted names get a green badge whose tooltip always
        /// ends with the address label and the access id, even when the id is 0.
        /// </summary>
        private static string GetRemoteId(int elementId, IccEntityType type, Dictionary<string, object> data, bool formattedText, Dictionary<IccEntityType, Dictionary<int, ElementInfo>> mapElementInfo)
        {
            int accessId = 0;
            string elementIdStr = string.Empty;
            string description = string.Empty;
            if (mapElementInfo == null)
                return string.Empty;
            if (!mapElementInfo.ContainsKey(type))
                return string.Empty;
            // For example, a PIU uses the key "PU". A type without a placeholder gives an empty
            // key, which is not found in data.
            string key = GetElementPlaceholder(type);
            ElementInfo ei = GetElementInfo(elementId, type, key, data, mapElementInfo);
            if (ei == null)
                return string.Empty;
            description = ei.Description;
            elementIdStr = ei.Name;
            accessId = ei.AccessId;
            if (formattedText)
            {
                elementIdStr = BoldText(elementIdStr, "White", "#48855F");
                string accessIdStr = string.Empty;
                // The address string is never blank, so the tooltip is "description address" or
                // just "address". Example: Description "North", AccessId 3 gives "North", a space,
                // the address label, a space and 3.
                accessIdStr= string.Format(@"{0} {1}", IccDictionary.PiccoloDef_Address, accessId);
                string elementTooltip = string.Empty;
                if (!string.IsNullOrWhiteSpace(description))
                    elementTooltip = description;
                if (!string.IsNullOrWhiteSpace(accessIdStr))
                {
                    if (!string.IsNullOrWhiteSpace(elementTooltip))
                        elementTooltip += " ";
                    elementTooltip += accessIdStr;
                }
                elementIdStr = AddToolTip(elementIdStr, elementTooltip);
            }
            return elementIdStr;
        }
        /// <summary>
        /// Field unit name with formatting. The tooltip joins the description, the access id when
        /// positive, and the unit's FieldUnitId as an address, separated by spaces and skipping
        /// blank parts.
        /// </summary>
        private static string GetFieldUnitId(int elementId, Dictionary<string, object> data, bool formattedText, Dictionary<IccEntityType, Dictionary<int,ElementInfo>> mapElementInfo)
        {
            int accessId = 0;
            string fieldUnitAddress;
            string description;
            string fieldUnitId = GetFieldUnitId(elementId, data, mapElementInfo, out description, out fieldUnitAddress, out accessId);
            if (formattedText)
            {
                fieldUnitId = BoldText(fieldUnitId, "White", "#48855F");
                string accessIdStr = string.Empty;
                string addressStr = string.Empty;
                // Here only a positive access id is shown; GetRemoteId shows it even when it is 0.
                if(accessId>0)
                    accessIdStr = string.Format("{0} {1}", IccDictionary.AccessId, accessId);
                if (!string.IsNullOrWhiteSpace(fieldUnitAddress))
                    addressStr = string.Format("{0} {1}", IccDictionary.FieldUnitDef_Address, fieldUnitAddress);
                string elementTooltip = string.Empty;
                if (!string.IsNullOrWhiteSpace(description))
                    elementTooltip = description;
                if (!string.IsNullOrWhiteSpace(accessIdStr))
                {
                    if (!string.IsNullOrWhiteSpace(elementTooltip))
                        elementTooltip += " ";
                    elementTooltip += accessIdStr;
                }
                if (!string.IsNullOrWhiteSpace(addressStr))
                {
                    if (!string.IsNullOrWhiteSpace(elementTooltip))
                        elementTooltip += " ";
                    elementTooltip += addressStr;
                }
                fieldUnitId = AddToolTip(fieldUnitId, elementTooltip);
            }
            return fieldUnitId;
        }
        /// <summary>
        /// Finds an ElementInfo by type and id. Only an id of exactly 0 falls back to the data key,
        /// which is removed when read. A negative id returns null without reading data. This
        /// differs from GetElementId, which falls back for every id of 0 or less.
        /// </summary>
        private static ElementInfo GetElementInfo(int elementId, IccEntityType type,
            string key, Dictionary<string,object> data, Dictionary<IccEntityType, Dictionary<int,ElementInfo>> mapElementInfo)
        {
            if (mapElementInfo == null)
                return null;
            if (mapElementInfo.ContainsKey(type) == false)
                return null;
            if (elementId == 0)
            {
                // If the key is missing or its value is not a boxed int, the lookup ends with null
                // and data is unchanged.
                if (GetValueFromData(data, key, out elementId))
                    data.Remove(key);
                else
                    return null;
            }
            if (elementId <= 0)
                return null;
            if (mapElementInfo[type].ContainsKey(elementId) == false)
                return null;
            return mapElementInfo[type][elementId];
        }
        /// <summary>
        /// Returns the field unit name and passes back its description, its FieldUnitId as text,
        /// and its access id. A unit that cannot be found returns empty values and leaves the "FU"
        /// key in place.
        /// </summary>
        private static string GetFieldUnitId(int elementId, Dictionary<string, object> values, 
            Dictionary<IccEntityType, Dictionary<int, ElementInfo>> mapElementInfo,
            out string fieldUnitDescription, out string fieldUnitAddress, out int accessId)
        {
            fieldUnitDescription = string.Empty;
            fieldUnitAddress = string.Empty;
            accessId = 0;
            string key = GetElementPlaceholder(IccEntityType.FieldUnit);
            ElementInfo ei = GetElementInfo(elementId, IccEntityType.FieldUnit, key, values, mapElementInfo);
            if (ei == null)
                return string.Empty;
            string fieldUnitId = ei.Name;
            fieldUnitDescription = ei.Description;
            // The address comes from the ElementInfo's FieldUnitId, not from its Name.
            fieldUnitAddress = ei.FieldUnitId.ToString();
            accessId = ei.AccessId;
            // Removes the "FU" key. When the id came from data, GetElementInfo has already removed
            // it, so this matters only when a positive id was passed.
            RemoveEntires(values, key);
            return fieldUnitId;
        }
        /// <summary>
        /// Display text for a user, as the name followed by the description in parentheses, for
        /// example "admin (Night shift)". A blank name with a description gives " (Night shift)".
        /// An unknown user or a missing id gives an empty string.
        /// </summary>
        private static string GetUserId(int userId, Dictionary<string, object> values, Dictionary<IccEntityType, Dictionary<int,ElementInfo>> mapElementInfo)
        {
            // Ids of 0 or less are replaced by the "U" data value. Unlike GetElementInfo, the key
            // is not removed here unless the user is found.
            if(userId<=0)
            {
                if (!GetValueFromData(values, GetElementPlaceholder(IccEntityType.User), out userId))
                    return string.Empty;
            }
            string userName = string.Empty;
            string userDescription = string.Empty;
            if (userId <= 0)
                return string.Empty;
            ElementInfo ei = GetElementInfo(mapElementInfo, IccEntityType.User, userId);
            if (ei == null)
                return string.Empty;
            userName = ei.Name;
            userDescription = ei.Description;
            StringBuilder sb = new StringBuilder();
            if (!string.IsNullOrWhiteSpace(userName))
                sb.Append(userName);
            if(!string.IsNullOrWhiteSpace(userDescription))
            {
                sb.Append(" (");
                sb.Append(userDescription);
                sb.Append(")");
            }
            // Both spellings of the user key are removed so neither can reach the final pass.
            RemoveEntires(values, @"u");
            RemoveEntires(values, @"U");
            return sb.ToString();
        }
        /// <summary>
        /// Plain index lookup with no data fallback. A null index, or an unknown type or id, gives
        /// null.
        /// </summary>
        private static ElementInfo GetElementInfo(Dictionary<IccEntityType, Dictionary<int,ElementInfo>> mapElementInfo, IccEntityType type, int id)
        {
            if (mapElementInfo == null)
                return null;
            if (!mapElementInfo.ContainsKey(type))
                return null;
            if (!mapElementInfo[type].ContainsKey(id))
                return null;
            return mapElementInfo[type][id];
        }
        /// <summary>
        /// Removes each listed key that exists. A null dictionary or key list is ignored, and
        /// missing keys are skipped silently.
        /// </summary>
        private static void RemoveEntires(Dictionary<string, object> values, params string[] parameters)
        {
            if (values == null)
                return;
            if (parameters == null)
                return;
            foreach(string p in parameters)
            {
                if(values.ContainsKey(p))
                {
                    values.Remove(p);
                }
            }
        }
        /// <summary>
        /// Formats the program flow from "flow", using unit "fu" and decimal places "fdp". When
        /// "expflow" is present it appends the ExpectedFlow label and the formatted expected flow.
        /// Missing keys default to 0. All four keys are removed, so a second call sees only
        /// defaults.
        /// </summary>
        private static string GetProgramFlow(Dictionary<string, object> values)
        {
            object value;
            double flow = 0;
            double? expFlow = null;
            int flowUnit = 0;
            byte flowDecimalPlaces = 0;
            if(values.TryGetValue("flow", out value))
            {
                flow = Convert.ToDouble(value);
            }
            if(values.TryGetValue("expflow", out value))
            {
                expFlow = Convert.ToDouble(value);
            }
            if(values.TryGetValue("fu", out value))
            {
                flowUnit = Convert.ToInt32(value);
            }
            if(values.TryGetValue("fdp", out value))
            {
                // Convert.ToByte throws OverflowException for values above 255 or below 0.
                flowDecimalPlaces = Convert.ToByte(value);
            }
            RemoveEntires(values, "flow", "expflow", "fu", "fdp");
            string ret = IrrigationProgramBL.GetFormattedFlow(flow, flowUnit, flowDecimalPlaces);
            // Only the presence of "expflow" matters. An expected flow of 0 is still appended.
            if (expFlow != null)
            {
                string expFlowStr = IrrigationProgramBL.GetFormattedFlow(expFlow.GetValueOrDefault(), flowUnit, flowDecimalPlaces);
                ret += string.Format(" {0} {1}", SytarexDictionary.IrrigationProgramDef_ExpectedFlow, expFlowStr);
            }
            return ret;
        }
        /// <summary>
        /// Formats the remaining irrigation quantity "rq" according to the irrigation basis "ib",
        /// with unit "wu" and decimal places "wdp". Missing keys default to 0, so basis 0 is used
        /// when "ib" is absent. All four keys are removed after reading.
        /// </summary>
        private static string GetProgramRemainWater(Dictionary<string, object> values)
        {
            object value;
            double remainWater = 0;
            int irrBasis = 0;
            int irrBasisUnit = 0;
            byte irrBasisDecimalPlaces = 0;

            if(values.TryGetValue("rq", out value))
            {
                remainWater = Convert.ToDouble(value);
            }
            if(values.TryGetValue("ib", out value))
            {
                irrBasis = Convert.ToInt32(value);
            }
            if(values.TryGetValue("wu", out value))
            {
                irrBasisUnit = Convert.ToInt32(value);
            }
            if(values.TryGetValue("wdp", out value))
            {
                // As with the flow decimals, a value outside 0 to 255 makes Convert.ToByte throw.
                irrBasisDecimalPlaces = Convert.ToByte(value);
            }
            RemoveEntires(values, "rq", "ib", "wu", "wdp");
            return IrrigationProgramBL.GetFormattedQuantity((SYTAREX.Domain.IrrigationProgram.IrrigationBasisTypes)irrBasis, remainWater, irrBasisUnit, irrBasisDecimalPlaces);
        }
        private static string GetElementId(Dictionary<string, object> data, string elementPlaceHolder, Dictionary<IccEntityType, Dictionary<int,ElementInfo>> mapElementInfo, out string elementDescription, out int accessId)
        {
            accessId = 0;
            string elementAddress = string.Empty;
            elementDescription = string.Empty;
            if (data == null)
                return string.Empty;
            if (mapElementInfo == null)
                return string.Empty;
            StringBuilder sb = new StringBuilder();
            int id = 0;
            if (!GetValueFromData(data, elementPlaceHolder, out id))
                return string.Empty;
            IccEntityType type = GetElementTypeFromPlaceHolder(elementPlaceHolder);
            if (type == 0)
                return string.Empty;
            if (!mapElementInfo.ContainsKey(type) || !mapElementInfo[type].ContainsKey(id))
                return string.Empty;
            ElementInfo ei = mapElementInfo[type][id];
            if (ei == null)
                return string.Empty;
            accessId = ei.AccessId;
            elementAddress = ei.Name;
            elementDescription = ei.Description;
            if (!string.IsNullOrWhiteSpace(elementAddress))
                sb.Append(elementAddress);
            return sb.ToString();
        }
        /// <summary>
        /// Reads a typed value under a key. A null dictionary or missing key returns false with
        /// value set to default(T).
        /// </summary>
        private static bool GetValueFromData<T>(Dictionary<string,object> data, string elementPlaceHolder, out T value)
        {
            value = default(T);
            if (data == null || !data.ContainsKey(elementPlaceHolder))
                return false;
            try
            {
                // For a value type this is an unboxing cast that needs the exact type. Asking for
                // an int when the value is a boxed long, a double or a string throws
                // InvalidCastException, which is caught and reported as false.
                value = (T)data[elementPlaceHolder];
                return true;
            }
            catch
            {
                return false;
            }
        }
        private static string GetElementId(int elementId, IccEntityType type, Dictionary<IccEntityType, Dictionary<int,ElementInfo>> mapElementInfo, out string elementDescription, out int accessId)
        {
            StringBuilder sb = new StringBuilder();
            string elementAddress = string.Empty;
            elementDescription = string.Empty;
            accessId = 0;
            if (mapElementInfo == null)
                return string.Empty;
            if (mapElementInfo.ContainsKey(type) == false)
                return string.Empty;
            ElementInfo ei = GetElementInfo(mapElementInfo, type, elementId);
            if (ei == null)
                return string.Empty;
            elementAddress = ei.Name;
            elementDescription = ei.Description;
            accessId = ei.AccessId;
            if (!string.IsNullOrWhiteSpace(elementAddress))
                sb.Append(elementAddress);
            return sb.ToString();
        }
        /// <summary>
        /// Builds the local module text from "rack", "slot" and "moduletype" in data. When neither
        /// rack nor slot is stored, the module's ElementInfo is used instead, with its Name as
        /// "rack,slot" or "slot" and its Description as the module type. The three keys are removed
        /// afterwards.
        /// </summary>
        private static string GetLocalModuleId(int elementId, Dictionary<string, object> values, Dictionary<IccEntityType, Dictionary<int,ElementInfo>> mapElementInfo)
        {
            StringBuilder strLocalModule = new StringBuilder();
            object value;
            int rack=-1, slot=-1;
            string moduleType=string.Empty;
            // Missing rack or slot stays -1, which marks it as absent for the fallback check
            // below.
            if (values.TryGetValue("rack", out value))
                rack = Convert.ToInt32(value);
            if (values.TryGetValue("slot", out value))
                slot = Convert.ToInt32(value);
            if (values.TryGetValue("moduletype", out value))
                moduleType = Convert.ToString(value);
            // The fallback runs only when both rack and slot are missing and the index holds this
            // module id.
            if (rack < 0 && slot < 0 && mapElementInfo != null && mapElementInfo.ContainsKey(IccEntityType.LocalModule) && mapElementInfo[IccEntityType.LocalModule].ContainsKey(elementId))
            {
                ElementInfo ei = mapElementInfo[IccEntityType.LocalModule][elementId];
                if (ei == null)
                    return string.Empty;
                // Example: "2,5" gives rack 2 and slot 5, and "7" gives rack 0 and slot 7. Three
                // or more parts, or a part that is not a number, give an empty result.
                string[] sa = (ei.Name ?? string.Empty).Split(new char[] { ',' });
                if(sa.Length == 1)
                {
                    rack = 0;
                    if (int.TryParse(sa[0], out slot) == false)
                        return string.Empty;
                }
                else if(sa.Length == 2)
                {
                    if (int.TryParse(sa[0], out rack) == false)
                        return string.Empty;
                    if (int.TryParse(sa[1], out slot) == false)
                        return string.Empty;
                }
                else
                    return string.Empty;
                moduleType = ei.Description;
            }
            // A positive rack uses the rack-and-slot format. Rack 0 or -1 uses the slot-only
            // format.
            if (rack > 0)
                strLocalModule.AppendFormat(IccDictionary.IODef_RackSlotFormat, rack, slot);
            else
                strLocalModule.AppendFormat(IccDictionary.IODef_SlotFormat, slot);
            if (!string.IsNullOrWhiteSpace(moduleType))
            {
                strLocalModule.Append(" ");
                strLocalModule.Append(moduleType);
            }
            RemoveEntires(values, "rack", "slot", "moduletype");
            return strLocalModule.ToString();
        }
        /// <summary>
        /// Fertiliser pump text from the lookup below. Example: Name "Pump 2", AccessId 5,
        /// Description "Acid". Formatted, this gives a green badge "Pump 2 5" with the tooltip
        /// "Acid". Plain, it gives "Pump 2 Acid 5 " with a trailing space.
        /// </summary>
        private static string GetFertPumpId(int elementId, Dictionary<string, object> data, bool formattedText, Dictionary<IccEntityType, Dictionary<int,ElementInfo>> mapElementInfo)
        {
            string fertPumpAccessGroupIdStr = string.Empty;
            string fertPumpDescriptionText = string.Empty;
            string fertPumpType = GetFertPumpId(elementId, data, mapElementInfo, out fertPumpDescriptionText, out fertPumpAccessGroupIdStr);
            if (formattedText)
            {
                fertPumpType = BoldText(fertPumpType + " " + fertPumpDescriptionText, "White", "#48855F");
                string toolTipStr = string.Empty;
                if (!string.IsNullOrWhiteSpace(fertPumpAccessGroupIdStr))
                    toolTipStr = fertPumpAccessGroupIdStr;
                fertPumpType = AddToolTip(fertPumpType, toolTipStr);
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(fertPumpAccessGroupIdStr))
                {
                    fertPumpType = fertPumpType + " " + fertPumpAccessGroupIdStr.Trim();
                }
                fertPumpType = fertPumpType + " " + fertPumpDescriptionText.Trim() + " ";
            }
            return fertPumpType;
        }
        /// <summary>
        /// Looks the pump up by id, or by the "PM" key when the id is 0. It returns the name, with
        /// null turned into empty, and passes back the access id as text (empty when 0 or less) and
        /// the description.
        /// </summary>
        private static string GetFertPumpId(int elementId, Dictionary<string, object> data, Dictionary<IccEntityType, Dictionary<int,ElementInfo>> mapElementInfo, out string accessIdStr, out string fertPumpDescription)
        {
            accessIdStr = string.Empty;
            fertPumpDescription = string.Empty;

            ElementInfo fertPumpEi = GetElementInfo(elementId, IccEntityType.FertPump, GetElementPlaceholder(IccEntityType.FertPump), data, mapElementInfo);
            if (fertPumpEi == null)
                return string.Empty;
            if (fertPumpEi.AccessId <= 0)
                accessIdStr = string.Empty;
            else
                accessIdStr = fertPumpEi.AccessId.ToString();
            string fertPumpName = fertPumpEi.Name;
            if (fertPumpName == null)
                fertPumpName = string.Empty;
            fertPumpDescription = fertPumpEi.Description;
            return fertPumpName;
        }
        /// <summary>
        /// Program text from the lookup below. Example: group "Block A" with AccessId 4, program
        /// "P1" with AccessId 7, description "North". Formatted, this gives a green badge "Block A
        /// P1  4-7" with the tooltip "North". Plain, it gives "Block A P1 North 4-7 " with a
        /// trailing space.
        /// </summary>
        private static string GetProgramId(int elementId, Dictionary<string, object> data, bool formattedText, Dictionary<IccEntityType, Dictionary<int,ElementInfo>> mapElementInfo)
        {
            string irrigationGroupAccessGroupIdStr = string.Empty;
            string irrigationProgramDescriptionText = string.Empty;
            string irrigProg = GetProgramId(elementId, data, mapElementInfo, out irrigationProgramDescriptionText, out irrigationGroupAccessGroupIdStr);
            if (formattedText)
            {
                irrigProg = BoldText(irrigProg + " " + irrigationProgramDescriptionText, "White", "#48855F");
                string toolTipStr = string.Empty;
                if (!string.IsNullOrWhiteSpace(irrigationGroupAccessGroupIdStr))
                    toolTipStr = irrigationGroupAccessGroupIdStr;
                irrigProg = AddToolTip(irrigProg, toolTipStr);
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(irrigationGroupAccessGroupIdStr))
                {
                    irrigProg = irrigProg + " " + irrigationGroupAccessGroupIdStr.Trim();
                }
                irrigProg = irrigProg + " " + irrigationProgramDescriptionText.Trim() + " ";
            }
            return irrigProg;
        }
        /// <summary>
        /// Looks the program up by id, or by the "IP" key when the id is 0. When the data also
        /// holds an "IG" group, the group name is put before the program name. It passes back the
        /// access text and the description.
        /// </summary>
        private static string GetProgramId(int elementId, Dictionary<string, object> data, Dictionary<IccEntityType, Dictionary<int,ElementInfo>> mapElementInfo, out string accessIdStr, out string programDescription)
        {
            accessIdStr = string.Empty;
            int accessId=0;
            byte programNumber=0;
            string programName = string.Empty;
            programDescription = string.Empty;

            ElementInfo programEi = GetElementInfo(elementId, IccEntityType.IrrigationProgram, GetElementPlaceholder(IccEntityType.IrrigationProgram), data, mapElementInfo);
            if (programEi == null)
                return string.Empty;

            // The cast to byte keeps only the low 8 bits, so an AccessId of 300 becomes 44 unless
            // checked arithmetic is enabled.
            programNumber = (byte)(programEi.AccessId);
            programName = programEi.Name ?? string.Empty;
            programDescription = programEi.Description;

            // The group always comes from the "IG" data key, never from an element id. Without it
            // the access text starts with 0.
            ElementInfo groupEi = GetElementInfo(0, IccEntityType.IrrigationGroup, GetElementPlaceholder(IccEntityType.IrrigationGroup), data, mapElementInfo);
            if (groupEi != null)
            {
                accessId = groupEi.AccessId;
                if (!string.IsNullOrWhiteSpace(groupEi.Name))
                    programName = groupEi.Name.Trim() + " " + programName;
            }
            // The text has a leading space and takes the form " group-program", for example "
            // 4-7".
            accessIdStr = string.Format(" {0}-{1}", accessId, programNumber);
            return programName;
        }
        /// <summary>
        /// Adds the key or overwrites its value. The dictionary must not be null.
        /// </summary>
        private static void SetValue(Dictionary<string, object> data, string key, object value)
        {
            if (data.ContainsKey(key))
                data[key] = value;
            else
                data.Add(key, value);
        }
        /// <summary>
        /// Stores the user's Id under the "U" key, creating the dictionary when needed. A null user
        /// returns the input unchanged, possibly null. Callers must use the returned dictionary,
        /// because a new one may have been created.
        /// </summary>
        public static Dictionary<string, object> FillEventUser(User user, Dictionary<string, object> eventLogData)
        {
            if (user != null)
            {
                if (eventLogData == null)
                    eventLogData = new Dictionary<string, object>();
                string key = GetElementPlaceholder(IccEntityType.User);
                SetValue(eventLogData, key, user.Id);
            }
            return eventLogData;
        }
        /// <summary>
        /// Stores the program id under "IP", and the group id under "IG" when it is positive.
        /// GetProgramId later reads these keys to show the group name before the program. Nothing
        /// happens for a null program or dictionary.
        /// </summary>
        public static void FillProgramInfoData(Dictionary<string, object> eventLogData, DomainIrrigationProgram program)
        {
            if (program == null)
                return;
            if (eventLogData == null)
                return;
            SetValue(eventLogData, GetElementPlaceholder(IccEntityType.IrrigationProgram), program.Id);
            // A group id of 0 or less stores no "IG" key, and the program is then shown without a
            // group prefix.
            if (program.IrrigationGroupId > 0)
            {
                SetValue(eventLogData, GetElementPlaceholder(IccEntityType.IrrigationGroup), program.IrrigationGroupId);
            }
        }
        /// <summary>
        /// Stores the main line id under "ML", where GetElementId finds it for events whose element
        /// id is 0. Nulls are ignored.
        /// </summary>
        public static void FillMainLineInfoData(Dictionary<string, object> eventLogData, MainLine mainLine)
        {
            if (mainLine == null)
                return;
            if (eventLogData == null)
                return;
            SetValue(eventLogData, GetElementPlaceholder(IccEntityType.MainLine), mainLine.Id);
        }
        /// <summary>
        /// Stores the fertiliser pump id under "PM", which the pump lookups read when the element
        /// id is 0. Nulls are ignored.
        /// </summary>
        public static void FillFertPumpInfoData(Dictionary<string, object> eventLogData, FertPump fertPump)
        {
            if (fertPump == null)
                return;
            if (eventLogData == null)
                return;
            SetValue(eventLogData, GetElementPlaceholder(IccEntityType.FertPump), fertPump.Id);
        }
        /// <summary>
        /// Stores the field unit id under "FU", which GetFieldUnitId reads when the element id is
        /// 0. Nulls are ignored.
        /// </summary>
        public static void FillFieldUnitInfoData(Dictionary<string, object> eventLogData, FieldUnit fieldUnit)
        {
            if (fieldUnit == null)
                return;
            if (eventLogData == null)
                return;
            SetValue(eventLogData, GetElementPlaceholder(IccEntityType.FieldUnit), fieldUnit.Id);
        }
        /// <summary>
        /// This function sets one data pair in the data of the event
        /// </summary>
        /// <param name="e">event log</param>
        /// <param name="key">data key</param>
        /// <param name="value">value could be anyting. even null</param>
        /// <param name="onlyAdd">not used</param>
        public static void SetData(EventLog e, string key, object value, bool onlyAdd = false)
        {
            if (e == null)
                return;
            // Round trip: Data is deserialized, one key is set, and the whole map is serialized
            // back. A null value is kept, unlike in CreateEventLog, which drops null and empty
            // values.
            Dictionary<string, object> data = XmlHelper.DeserializeMapObject(e.Data);
            if (data == null)
                data = new Dictionary<string, object>();
            SetValue(data, key, value);
            e.Data = XmlHelper.SerializeToJavaJson(data);
        }
        /// <summary>
        /// Maps an entity type to the short data key that holds its id.
        /// GetElementTypeFromPlaceHolder must stay its exact inverse, and stored event data depends
        /// on these strings, so changing one breaks the lookup of events already saved. Types
        /// without a case, such as EmailMessage, return an empty string.
        /// </summary>
        public static string GetElementPlaceholder(IccEntityType type)
        {
            switch (type)
            {
                case IccEntityType.AnalogInput: return @"AI";
                case IccEntityType.AnalogOutput: return @"AO";
                case IccEntityType.CalcValueAnalog: return @"CVA";
                case IccEntityType.CalcValueDigital: return @"CVD";
                case IccEntityType.CropType: return @"CT";
                case IccEntityType.DigitalInput: return @"DI";
                case IccEntityType.DigitalOutput: return @"DO";
                case IccEntityType.Domain: return @"DN";
                case IccEntityType.DummyFlag: return "IF";
                case IccEntityType.ExternalFlag: return "EF";
                case IccEntityType.FeedForward: return "FF";
                case IccEntityType.FertPump: return "PM";
                case IccEntityType.FieldUnit: return "FU";
                case IccEntityType.FilterProgram: return "FL";
                case IccEntityType.Impact: return "PT";
                case IccEntityType.IrrigationGroup: return "IG";
                case IccEntityType.IrrigationProgram: return "IP";
                case IccEntityType.IRRInetMSlave: return "MS";
                case IccEntityType.LocalModule: return "LM";
                case IccEntityType.LogicFlag: return "LF";
                case IccEntityType.MainLine: return "ML";
                case IccEntityType.MeterDI: return "MR";
                case IccEntityType.NetProtect: return "NP";
                case IccEntityType.OperationalDomain: return "OD";
                case IccEntityType.PiccoloXR: return "XR";
                case IccEntityType.PIU: return "PU";
                case IccEntityType.RTU: return "RD";
                case IccEntityType.Scorpio: return "SC";
                case IccEntityType.SensorDI: return "SN";
                case IccEntityType.SMSMessage: return "SM";
                case IccEntityType.User: return "U";
                case IccEntityType.VirtualAI: return "VAI";
                case IccEntityType.VirtualMeter: return "VM";
                case IccEntityType.WeatherStation: return "WS";
            }
            return string.Empty;
        }
        /// <summary>
        /// Inverse of GetElementPlaceholder. The input is upper-cased and trimmed, so " ml" finds
        /// MainLine. An unknown key returns 0, and a null input throws NullReferenceException.
        /// </summary>
        public static IccEntityType GetElementTypeFromPlaceHolder(string placeHolder)
        {
            switch (placeHolder.ToUpper().Trim())
            {
                case @"AI": return IccEntityType.AnalogInput;
                case @"AO": return IccEntityType.AnalogOutput;
                case @"CVA": return IccEntityType.CalcValueAnalog;
                case @"CVD": return IccEntityType.CalcValueDigital;
                case @"CT": return IccEntityType.CropType;
                case @"DI": return IccEntityType.DigitalInput;
                case @"DO": return IccEntityType.DigitalOutput;
                case @"DN": return IccEntityType.Domain;
                case "IF": return IccEntityType.DummyFlag;
                case "EF": return IccEntityType.ExternalFlag;
                case "FF": return IccEntityType.FeedForward;
                case "PM": return IccEntityType.FertPump;
                case "FU": return IccEntityType.FieldUnit;
                case "FL": return IccEntityType.FilterProgram;
                case "PT": return IccEntityType.Impact;
                case "IG": return IccEntityType.IrrigationGroup;
                case "IP": return IccEntityType.IrrigationProgram;
                case "MS": return IccEntityType.IRRInetMSlave;
                case "LM": return IccEntityType.LocalModule;
                case "LF": return IccEntityType.LogicFlag;
                case "ML": return IccEntityType.MainLine;
                case "MR": return IccEntityType.MeterDI;
                case "NP": return IccEntityType.NetProtect;
                case "OD": return IccEntityType.OperationalDomain;
                case "XR": return IccEntityType.PiccoloXR;
                case "PU": return IccEntityType.PIU;
                case "RD": return IccEntityType.RTU;
                case "SC": return IccEntityType.Scorpio;
                case "SN": return IccEntityType.SensorDI;
                case "SM": return IccEntityType.SMSMessage;
                case "U": return IccEntityType.User;
                case "VAI": return IccEntityType.VirtualAI;
                case "VM": return IccEntityType.VirtualMeter;
                case "WS": return IccEntityType.WeatherStation;
            }
            return 0;
        }
    }
}
