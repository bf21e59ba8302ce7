using System;
using System.IO;

namespace Pritatro.Brivenex.TboxCommon
{
    /// <summary>
    /// Represents a log record to be displayed in the log viewer.
    /// </summary>
    [Serializable] public abstract class LogRecord
    {
        /// <summary>
        /// Both fields stay default when the parameterless constructor is used, until a subclass
        /// assigns them through the protected setters.
        /// </summary>
        private DateTime _dateTime;
        private uint _eventId;

        /// <summary>
        /// Gets the icon to be shown in the Gui for this record.
        /// </summary>
        public abstract LogIcon Icon { get; }

        /// <summary>
        /// Gets the user who made the log event.
        /// </summary>
        public abstract string User { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="LogRecord"/> class.
        /// </summary>
        protected LogRecord() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="LogRecord"/> class to display an event.
        /// </summary>
        protected LogRecord(DateTime dateTime, uint eventID)
        {
            _dateTime = dateTime;
            _eventId = eventID;
        }

        private static readonly char[] _csvSpecialChars = new char[] { '\r', '\n', ',', '"' };

        /// <summary>
        /// Gets the date and time for this record.
        /// </summary>
        public DateTime DateTime
        {
            get { return _dateTime; }
            protected set { _dateTime = value; }
        }

        /// <summary>
        /// Gets the time for this record.
        /// </summary>
        public DateTime Time => new DateTime(_dateTime.TimeOfDay.Ticks);

        /// <summary>
        /// Gets the ID of the event this record represents.
        /// </summary>
        public uint EventID
        {
            get { return _eventId; }
            protected set { _eventId = value; }
        }

        /// <summary>
        /// Returns true if current record will be hidden with this record. this is true if both this and rec are the same status codes.
        /// </summary>
        public virtual bool CollapsesWith(LogRecord rec)
        {
            // The base rule ignores time and text: any two records with the same event ID collapse
            // together.
            return rec.EventID == EventID;
        }

        /// <summary>
        /// Gets the text used to display the event ID in the log viewer's GUI.
        /// </summary>
        public virtual string EventText
        {
            get { return _eventId.ToString(); }
        }

        /// <summary>
        /// Gets the text used to display the event ID when exporting to CSV files.
        /// </summary>
        protected string EventCsvText
        {
            get
            {
                string eventTxt = EventText;
                // Quotes per CSV rules when the text holds a line break, comma or quote, or has
                // leading or trailing spaces that a reader might trim.
                if (!string.IsNullOrEmpty(eventTxt) && (eventTxt.IndexOfAny(_csvSpecialChars) >= 0 ||
                    eventTxt[0] == ' ' || eventTxt[eventTxt.Length - 1] == ' '))
                {
                    // Inner quotes are doubled, e.g. a"b becomes "a""b".
                    return string.Format("\"{0}\"", eventTxt.Replace("\"", "\"\""));
                }

                return eventTxt;
            }
        }

        /// <summary>
        /// Writes the log record in CSV format.
        /// </summary>
        public virtual void WriteCsvLine(TextWriter writer)
        {
            // The timestamp is written with the current culture's default format and is not
            // escaped; only the event text is.
            writer.WriteLine("{0},{1}", DateTime, EventCsvText);
        }
    }
}
