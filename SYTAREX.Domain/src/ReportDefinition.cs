/*
 * Holds one report definition as a change-tracked, serializable entity whose setters raise a
 * change notification only when the value changes. ReportType is stored as a plain int and
 * ReportTypes names the known values, so any integer can be held even where no member matches.
 * Definition, Formatting, Schedule and ScheduleDone are opaque strings here: nothing in the class
 * parses or checks them. Equality uses the client-side EntityIdentifier when set and object
 * equality otherwise.
 */
namespace SYTAREX.Domain
{
    using System;
    using System.ComponentModel;
    using System.Runtime.Serialization;
    using TrackableEntities;
    using TrackableEntities.Client;
    using Newtonsoft.Json;

    [JsonObject(IsReference = true), DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models"), Serializable]
    public partial class ReportDefinition : ModelBase<ReportDefinition>, IEquatable<ReportDefinition>, ITrackable, IValidatedModel, IElement
    {
        /// <summary>
        /// Returns the database Id, not EntityIdentifier, so two client copies of the same stored
        /// report give the same value.
        /// </summary>
        public int GetId()
        {
            return Id;
        }

        /// <summary>
        /// Numbering has gaps (5, 7 to 10, 22 to 30, 34 to 40, 42 to 79, 81 to 100); casting an int
        /// from those ranges to ReportTypes yields an unnamed value whose ToString is just the
        /// number.
        /// </summary>
        public enum ReportTypes
        {
            All = 0,
            EventReport = 1,
            ValveAccumulaiton = 2,
            MeterAccumulation = 3,
            CombinedAccumulation = 4,

            WaterBalanceSheet = 6,
            DigitalInputs = 11,
            DigitalOutputs = 12,
            AnalogInputs = 13,
            AnalogOutputs = 14,
            MetersFlow = 15,
            Sensors = 16,
            VirtualMetersFlow = 17,
            VirtualAIs = 18,
            InternalFlags = 19,
            ExternalFlags = 20,
            LogicFlags = 21,
            MainLineInstallation = 31,
            WeatherStation = 32,
            SensorsTable = 33,

            WDRequest = 41,

            Chart = 80,

            // The scheduled accumulation exports (037 AccReport); each value is also the id of its
            // definition.
            DailyReport = 101,
            WeeklyReport = 102,
            MonthlyReport = 103,
            YearlyReport = 104,
            PersonalReport = 105,
            DatesPersonalReport = 106,

        };

        #region Primitive Properties

        [DataMember]
        public int Id
        {
            get { return _Id; }
            set
            {
                // An equal assignment returns before notifying, so listeners see no event when
                // nothing changed; every setter below repeats this guard.
                if (Equals(value, _Id)) return;
                _Id = value;
                NotifyPropertyChanged("Id");
            }
        }
        private int _Id;

        /// <summary>
        /// A new instance starts at 0, which is ReportTypes.All, until a type is assigned;
        /// (ReportTypes)ReportType never throws, since C# accepts any int for an enum cast.
        /// </summary>
        [DataMember]
        public int ReportType
        {
            get { return _ReportType; }
            set
            {
                if (Equals(value, _ReportType)) return;
                _ReportType = value;
                NotifyPropertyChanged("ReportType");
            }
        }
        private int _ReportType;

        [DataMember]
        public string Name
        {
            get { return _Name; }
            set
            {
                if (Equals(value, _Name)) return;
                _Name = value;
                NotifyPropertyChanged("Name");
            }
        }
        private string _Name;

        [DataMember]
        public string Description
        {
            get { return _Description; }
            set
            {
                if (Equals(value, _Description)) return;
                _Description = value;
                NotifyPropertyChanged("Description");
            }
        }
        private string _Description;

        [DataMember]
        public int UserId
        {
            get { return _UserId; }
            set
            {
                if (Equals(value, _UserId)) return;
                _UserId = value;
                NotifyPropertyChanged("UserId");
            }
        }
        private int _UserId;

        /// <summary>
        /// Stored and compared as a whole string; two values that differ only in whitespace or
        /// casing count as a change and raise a notification.
        /// </summary>
        [DataMember]
        public string Definition
        {
            get { return _Definition; }
            set
            {
                if (Equals(value, _Definition)) return;
                _Definition = value;
                NotifyPropertyChanged("Definition");
            }
        }
        private string _Definition;

        [DataMember]
        public string Formatting
        {
            get { return _Formatting; }
            set
            {
                if (Equals(value, _Formatting)) return;
                _Formatting = value;
                NotifyPropertyChanged("Formatting");
            }
        }
        private string _Formatting;

        /// <summary>
        /// Like Definition, kept verbatim; the class neither validates nor interprets its contents.
        /// </summary>
        [DataMember]
        public string Schedule
        {
            get { return _Schedule; }
            set
            {
                if (Equals(value, _Schedule)) return;
                _Schedule = value;
                NotifyPropertyChanged("Schedule");
            }
        }
        private string _Schedule;

        [DataMember]
        public int TimeStamp
        {
            get { return _TimeStamp; }
            set
            {
                if (Equals(value, _TimeStamp)) return;
                _TimeStamp = value;
                NotifyPropertyChanged("TimeStamp");
            }
        }
        private int _TimeStamp;

        [DataMember]
        public string ScheduleDone
        {
            get { return _ScheduleDone; }
            set
            {
                if (Equals(value, _ScheduleDone)) return;
                _ScheduleDone = value;
                NotifyPropertyChanged("ScheduleDone");
            }
        }
        private string _ScheduleDone;

        #endregion

        #region Entity Identity

        /// <summary>
        /// Primary key in the client.
        /// </summary>
        /// <remarks>
        /// This is used instead of EF primary key because
        /// on the client side multiple entities of same type with
        /// same primary key can exist.
        /// </remarks>
        [DataMember, JsonProperty]
        private Guid EntityIdentifier { get; set; }

        [DataMember, JsonProperty]
        private Guid _entityIdentity;

        #endregion

        /// <summary>
        /// A set EntityIdentifier decides equality alone: two copies with the same Id but different
        /// identifiers are unequal, and the same identifier matches even when Name differs. With
        /// the default Guid it falls back to Equals(object), and on the identifier path other must
        /// be non-null since its identifier is read directly.
        /// </summary>
        bool IEquatable<ReportDefinition>.Equals(ReportDefinition other)
        {
            if (EntityIdentifier != default(Guid))
            {
                return EntityIdentifier == other.EntityIdentifier;
            }
            else
            {
                return this.Equals((object)other);
            }
        }
    }
}
