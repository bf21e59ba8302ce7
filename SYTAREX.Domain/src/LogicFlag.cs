/*
 * Holds one logic flag as a change-tracked model that client code can bind to and send over the
 * wire as DataContract or JSON. Every property setter follows one pattern: compare the new value
 * with the backing field, return early if they are equal, otherwise store it and raise a
 * property-changed notification through the ModelBase base class. Beyond the plain fields, the
 * type holds up to three condition groups, expression and variable ranges, runtime status and
 * timestamps, and map position values. Equality through IEquatable prefers a GUID identity when
 * one is set.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using TrackableEntities;
using SYTAREX.Common;
using SYTAREX.Resources;

namespace SYTAREX.Domain
{
    /// <summary>
    /// Both the JSON and DataContract settings turn on reference preservation, so an instance
    /// reached twice in one object graph is written once and then referred to by id. This keeps
    /// shared or cyclic references intact through a round trip instead of duplicating the flag.
    /// </summary>
    [Serializable]
    [JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class LogicFlag : TrackableEntities.Client.ModelBase<LogicFlag>, IEquatable<LogicFlag>, ITrackable, IValidatedModel, IElement, IGISElement
    {
        /// <summary>
        /// Backing field for the expression validity flag; it starts false, so a new instance
        /// counts as valid until something sets it.
        /// </summary>
        private bool notValidExpression;
        /// <summary>
        /// Serialized through DataMember but excluded from database mapping by NotMapped, so it
        /// travels between client and service without being persisted.
        /// </summary>
        [DataMember]
        [NotMapped]
        public bool NotValidExpression
        {   
            get { return notValidExpression; }
            set 
            {
                if (notValidExpression == value) 
                    return;
                notValidExpression = value;
                // The change is announced under the name Expression, not NotValidExpression, so
                // anything watching Expression is notified when this flag flips even though the
                // expression text itself did not change.
                NotifyPropertyChanged("Expression");
            }
        }

        /// <summary>
        /// Exposes Id through a method with no extra logic; it returns whatever Id currently holds,
        /// including 0 on a new instance.
        /// </summary>
        public int GetId()
        {
            return Id;
        }

        private string _Name;
        [DataMember]
        public string Name {
            get { return _Name; }
            // Static object.Equals compares by value for strings and boxed numbers and treats two
            // nulls as equal. Setting Name from "A" to "A", or from null to null, returns before
            // the assignment and raises no notification. The inner braces are only a block and do
            // not affect control flow.
            set { if (Equals(value, _Name)) return; {_Name = value; }
                NotifyPropertyChanged("Name"); }
        }
        private string _Description;
        [DataMember]
        public string Description {
            get { return _Description; }
            set { if (Equals(value, _Description)) return; {_Description = value; }
                NotifyPropertyChanged("Description"); }
        }
        private int _Id;
        [DataMember]
        public int Id {
            get { return _Id; }
            set { if (Equals(value, _Id)) return; {_Id = value; }
                NotifyPropertyChanged("Id"); }
        }
        private int _InternalNumber;
        [DataMember]
        public int InternalNumber {
            get { return _InternalNumber; }
            set { if (Equals(value, _InternalNumber)) return; {_InternalNumber = value; }
                NotifyPropertyChanged("InternalNumber"); }
        }
        private int _AccessId;
        [DataMember]
        public int AccessId {
            get { return _AccessId; }
            set { if (Equals(value, _AccessId)) return; {_AccessId = value; }
                NotifyPropertyChanged("AccessId"); }
        }
        /// <summary>
        /// Nullable, so this has three states: true, false, or not set. Any code reading it must
        /// handle null separately from false.
        /// </summary>
        private bool? _RecordHistory;
        [DataMember]
        public bool? RecordHistory {
            get { return _RecordHistory; }
            set { if (Equals(value, _RecordHistory)) return; {_RecordHistory = value; }
                NotifyPropertyChanged("RecordHistory"); }
        }
        private int _FieldUnitId;
        [DataMember]
        public int FieldUnitId {
            get { return _FieldUnitId; }
            set { if (Equals(value, _FieldUnitId)) return; {_FieldUnitId = value; }
                NotifyPropertyChanged("FieldUnitId"); }
        }
        private bool _IsBurst;
        [DataMember]
        public bool IsBurst {
            get { return _IsBurst; }
            set { if (Equals(value, _IsBurst)) return; {_IsBurst = value; }
                NotifyPropertyChanged("IsBurst"); }
        }
        /// <summary>
        /// The on and off stability times are nullable, so either can be left unset.
        /// RemainingStabilityTime below is a plain int, so it is never null and defaults to 0.
        /// </summary>
        private int? _OnStabilityTime;
        [DataMember]
        public int? OnStabilityTime {
            get { return _OnStabilityTime; }
            set { if (Equals(value, _OnStabilityTime)) return; {_OnStabilityTime = value; }
                NotifyPropertyChanged("OnStabilityTime"); }
        }
        private int? _OffStabilityTime;
        [DataMember]
        public int? OffStabilityTime {
            get { return _OffStabilityTime; }
            set { if (Equals(value, _OffStabilityTime)) return; {_OffStabilityTime = value; }
                NotifyPropertyChanged("OffStabilityTime"); }
        }
        private int _RemainingStabilityTime;
        [DataMember]
        public int RemainingStabilityTime {
            get { return _RemainingStabilityTime; }
            set { if (Equals(value, _RemainingStabilityTime)) return; {_RemainingStabilityTime = value; }
                NotifyPropertyChanged("RemainingStabilityTime"); }
        }
        /// <summary>
        /// Condition fields come in numbered groups (Type, Element, Relation, Value, StateValue
        /// and, for groups 1 and 2, Operand). Every member is nullable, so a group can be partly or
        /// fully empty. Nothing here checks that the members of a group agree with each other.
        /// </summary>
        private int? _Condition1Type;
        [DataMember]
        public int? Condition1Type {
            get { return _Condition1Type; }
            set { if (Equals(value, _Condition1Type)) return; {_Condition1Type = value; }
                NotifyPropertyChanged("Condition1Type"); }
        }
        private int? _Condition1Element;
        [DataMember]
        public int? Condition1Element {
            get { return _Condition1Element; }
            set { if (Equals(value, _Condition1Element)) return; {_Condition1Element = value; }
                NotifyPropertyChanged("Condition1Element"); }
        }
        private int? _Condition1Relation;
        [DataMember]
        public int? Condition1Relation {
            get { return _Condition1Relation; }
            set { if (Equals(value, _Condition1Relation)) return; {_Condition1Relation = value; }
                NotifyPropertyChanged("Condition1Relation"); }
        }
        /// <summary>
        /// Because object.Equals on boxed doubles uses Double.Equals, setting NaN over an existing
        /// NaN counts as equal and raises no notification. By contrast, 0.0 replacing null does
        /// notify.
        /// </summary>
        private double? _Condition1Value;
        [DataMember]
        public double? Condition1Value {
            get { return _Condition1Value; }
            set { if (Equals(value, _Condition1Value)) return; {_Condition1Value = value; }
                NotifyPropertyChanged("Condition1Value"); }
        }
        private int? _Condition1StateValue;
        [DataMember]
        public int? Condition1StateValue {
            get { return _Condition1StateValue; }
            set { if (Equals(value, _Condition1StateValue)) return; {_Condition1StateValue = value; }
                NotifyPropertyChanged("Condition1StateValue"); }
        }
        private int? _Condition1Operand;
        [DataMember]
        public int? Condition1Operand {
            get { return _Condition1Operand; }
            set { if (Equals(value, _Condition1Operand)) return; {_Condition1Operand = value; }
                NotifyPropertyChanged("Condition1Operand"); }
        }

        private int? _Condition2Type;
        [DataMember]
        public int? Condition2Type
        {
            get { return _Condition2Type; }
            set { if (Equals(value, _Condition2Type)) return; {_Condition2Type = value; }
                NotifyPropertyChanged("Condition2Type"); }
        }
        private int? _Condition2Element;
        [DataMember]
        public int? Condition2Element
        {
            get { return _Condition2Element; }
            set { if (Equals(value, _Condition2Element)) return; {_Condition2Element = value; }
                NotifyPropertyChanged("Condition2Element"); }
        }
        private int? _Condition2Relation;
        [DataMember]
        public int? Condition2Relation
        {
            get { return _Condition2Relation; }
            set { if (Equals(value, _Condition2Relation)) return; {_Condition2Relation = value; }
                NotifyPropertyChanged("Condition2Relation"); }
        }
        private double? _Condition2Value;
        [DataMember]
        public double? Condition2Value
        {
            get { return _Condition2Value; }
            set { if (Equals(value, _Condition2Value)) return; {_Condition2Value = value; }
                NotifyPropertyChanged("Condition2Value"); }
        }
        private int? _Condition2StateValue;
        [DataMember]
        public int? Condition2StateValue
        {
            get { return _Condition2StateValue; }
            set { if (Equals(value, _Condition2StateValue)) return; {_Condition2StateValue = value; }
                NotifyPropertyChanged("Condition2StateValue"); }
        }
        private int? _Condition2Operand;
        [DataMember]
        public int? Condition2Operand
        {
            get { return _Condition2Operand; }
            set { if (Equals(value, _Condition2Operand)) return; {_Condition2Operand = value; }
                NotifyPropertyChanged("Condition2Operand"); }
        }

        /// <summary>
        /// The third condition group has no Operand member, unlike groups 1 and 2, so it carries
        /// one fewer field.
        /// </summary>
        private int? _Condition3Type;
        [DataMember]
        public int? Condition3Type {
            get { return _Condition3Type; }
            set { if (Equals(value, _Condition3Type)) return; {_Condition3Type = value; }
                NotifyPropertyChanged("Condition3Type"); }
        }
        private int? _Condition3Element;
        [DataMember]
        public int? Condition3Element {
            get { return _Condition3Element; }
            set { if (Equals(value, _Condition3Element)) return; {_Condition3Element = value; }
                NotifyPropertyChanged("Condition3Element"); }
        }
        private int? _Condition3Relation;
        [DataMember]
        public int? Condition3Relation {
            get { return _Condition3Relation; }
            set { if (Equals(value, _Condition3Relation)) return; {_Condition3Relation = value; }
                NotifyPropertyChanged("Condition3Relation"); }
        }
        private double? _Condition3Value;
        [DataMember]
        public double? Condition3Value {
            get { return _Condition3Value; }
            set { if (Equals(value, _Condition3Value)) return; {_Condition3Value = value; }
                NotifyPropertyChanged("Condition3Value"); }
        }
        private int? _Condition3StateValue;
        [DataMember]
        public int? Condition3StateValue {
            get { return _Condition3StateValue; }
            set { if (Equals(value, _Condition3StateValue)) return; {_Condition3StateValue = value; }
                NotifyPropertyChanged("Condition3StateValue"); }
        }
        /// <summary>
        /// Status is a plain bool that defaults to false. It is stored and notified like every
        /// other field, with no link to LastUpdate or LastSample being set.
        /// </summary>
        private bool _Status;
        [DataMember]
        public bool Status {
            get { return _Status; }
            set { if (Equals(value, _Status)) return; {_Status = value; }
                NotifyPropertyChanged("Status"); }
        }
        /// <summary>
        /// Both timestamps are nullable, so null means no update or sample has been recorded.
        /// Assigning the same DateTime value again raises no notification.
        /// </summary>
        private DateTime? _LastUpdate;
        [DataMember]
        public DateTime? LastUpdate {
            get { return _LastUpdate; }
            set { if (Equals(value, _LastUpdate)) return; {_LastUpdate = value; }
                NotifyPropertyChanged("LastUpdate"); }
        }
        private DateTime? _LastSample;
        [DataMember]
        public DateTime? LastSample {
            get { return _LastSample; }
            set { if (Equals(value, _LastSample)) return; {_LastSample = value; }
                NotifyPropertyChanged("LastSample"); }
        }
        private int _PendingRequest;
        [DataMember]
        public int PendingRequest {
            get { return _PendingRequest; }
            set { if (Equals(value, _PendingRequest)) return; {_PendingRequest = value; }
                NotifyPropertyChanged("PendingRequest"); }
        }
        /// <summary>
        /// TimeStamp is an int, unlike the DateTime properties above. It is compared and stored as
        /// a plain number, with no conversion done here.
        /// </summary>
        private int _TimeStamp;
        [DataMember]
        public int TimeStamp {
            get { return _TimeStamp; }
            set { if (Equals(value, _TimeStamp)) return; {_TimeStamp = value; }
                NotifyPropertyChanged("TimeStamp"); }
        }
        /// <summary>
        /// Latitude, longitude and zoom are nullable, so an unplaced flag (null) stays distinct
        /// from one placed at 0. No range check is applied to any of them.
        /// </summary>
        private Double? _latitude;
        [DataMember]
        public Double? Latitude {
            get { return _latitude; }
            set { if (Equals(value, _latitude)) return; {_latitude = value; }
                NotifyPropertyChanged("Latitude"); }
        }
        private Double? _longitude;
        [DataMember]
        public Double? Longitude {
            get { return _longitude; }
            set { if (Equals(value, _longitude)) return; {_longitude = value; }
                NotifyPropertyChanged("Longitude"); }
        }
        private Double? _zoom;
        [DataMember]
        public Double? Zoom {
            get { return _zoom; }
            set { if (Equals(value, _zoom)) return; {_zoom = value; }
                NotifyPropertyChanged("Zoom"); }
        }
        /// <summary>
        /// The expression text is stored as given; no parsing or validation happens in the setter.
        /// Validity is recorded separately in NotValidExpression, which signals under this same
        /// property name.
        /// </summary>
        private string _Expression;
        [DataMember]
        public string Expression {
            get { return _Expression; }
            set { if (Equals(value, _Expression)) return; {_Expression = value; }
                NotifyPropertyChanged("Expression"); }
        }
        private string _Details;
        [DataMember]
        public string Details
        {
            get { return _Details; }
            set
            {
                // Same early-return pattern as the other setters, only spread over more lines. A
                // null or unchanged string leaves the field alone and raises nothing.
                if (Equals(value, _Details)) return;
                {
                    _Details = value;
                }
                NotifyPropertyChanged("Details");
            }
        }
        /// <summary>
        /// The start number and length are stored independently, with no check that they form a
        /// valid or non-negative range. Any consistency between them has to be kept by the code
        /// that sets them.
        /// </summary>
        private int _ExpressionStartInternalNumber;
        [DataMember]
        public int ExpressionStartInternalNumber
        {
            get { return _ExpressionStartInternalNumber; }
            set
            {
                if (Equals(value, _ExpressionStartInternalNumber)) return;
                {
                    _ExpressionStartInternalNumber = value;
                }
                NotifyPropertyChanged("ExpressionStartInternalNumber");
            }
        }
        private int _ExpressionLength;
        [DataMember]
        public int ExpressionLength
        {
            get { return _ExpressionLength; }
            set
            {
                if (Equals(value, _ExpressionLength)) return;
                {
                    _ExpressionLength = value;
                }
                NotifyPropertyChanged("ExpressionLength");
            }
        }
        /// <summary>
        /// Like the expression range, the variables start and count are plain ints with no bounds
        /// check. A count of 0 is accepted and notified like any other change.
        /// </summary>
        private int _VariablesStartInternalNumber;
        [DataMember]
        public int VariablesStartInternalNumber
        {
            get { return _VariablesStartInternalNumber; }
            set
            {
                if (Equals(value, _VariablesStartInternalNumber)) return;
                {
                    _VariablesStartInternalNumber = value;
                }
                NotifyPropertyChanged("VariablesStartInternalNumber");
            }
        }

        private int _VariablesCount;
        [DataMember]
        public int VariablesCount
        {
            get { return _VariablesCount; }
            set
            {
                if (Equals(value, _VariablesCount)) return;
                {
                    _VariablesCount = value;
                }
                NotifyPropertyChanged("VariablesCount");
            }
        }

        /// <summary>
        /// A private field that carries JsonProperty and DataMember, so both serializers include it
        /// despite its private access.
        /// </summary>
        [JsonProperty]
        [DataMember]
        private Guid _entityIdentity;

        /// <summary>
        /// Private auto-property opted into serialization the same way. Its value survives a round
        /// trip and is what the IEquatable comparison below checks first.
        /// </summary>
        [JsonProperty]
        [DataMember]
        private Guid EntityIdentifier { get; set; }

        /// <summary>
        /// Implemented explicitly, so this method runs only when the object is used through
        /// IEquatable&lt;LogicFlag&gt;, as generic collections and
        /// EqualityComparer&lt;LogicFlag&gt;.Default do.
        /// </summary>
        bool IEquatable<LogicFlag>.Equals(LogicFlag other)
        {
            // With a non-empty identifier, two flags are equal only when their identifiers match,
            // whatever their other fields hold. With the default (all-zero) GUID, the call goes to
            // the ordinary Equals available on the instance. Because an explicit interface method
            // cannot be reached through this, the call does not come back into this method.
            return this.EntityIdentifier != default(Guid) ? this.EntityIdentifier == other.EntityIdentifier : this.Equals(other);
        }
        public enum LogicFlagEvent
        {
            /// <summary>
            /// The value is set explicitly to 1, so no member has the value 0, and
            /// default(LogicFlagEvent) names no member.
            /// </summary>
            StatusEvent = 1,
        }
    }
}
