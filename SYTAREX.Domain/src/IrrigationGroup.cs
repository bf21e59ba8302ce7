using System;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using TrackableEntities;
using TrackableEntities.Client;
using SYTAREX.Common;
using SYTAREX.Resources;

namespace SYTAREX.Domain {
  /// <summary>
  /// Represent an IrrigationProgram group table
  /// </summary>
  [Serializable]
  [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
  [JsonObject(IsReference = true)]
  public class IrrigationGroup : ModelBase<IrrigationGroup>, IEquatable<IrrigationGroup>, ITrackable, IValidatedModel {
    #region Public Methods
    /// <summary>
    /// Identifies the object instance
    /// </summary>
    public int GetId() {
      // Returns the key held in Id, which is 0 until one is assigned.
      return Id;
    }
    /// <summary>
    /// Class constructor
    /// </summary>
    public IrrigationGroup() {
      // A new group starts with an empty tracked collection rather than null, so programs can be
      // added at once.
      IrrigationPrograms = new ChangeTrackingCollection<IrrigationProgram>();
      // The programs are listed in ExcludedProperties so the base model leaves them out of its own
      // property handling, since they are tracked through the owned collection instead.
      ExcludedProperties.Add("IrrigationPrograms");
    }
    #endregion

    #region Enums
    public enum IrrigationCommandType {
      IrrigateNow = 0,
      IrrigateToday = 1,
      IrrigateNowDebts = 2,
      IrrigateTodayDebts = 3,
      IrrigateNowSelected = 4,
      IrrigateTodaySelected = 5,
      IrrigateRemaining = 6,
      /// <summary>
      /// This member has no explicit value, so it takes 7, one more than IrrigateRemaining.
      /// Inserting a member above it shifts its value.
      /// </summary>
      ClearIrrigateDebts,
      ResetAlarmDebts = IrrigateNowDebts
    }
    /// <summary>
    /// The byte-backed enums below match the byte properties of this class; Group_Status, the
    /// condition checks, IntervalType and ActionOnCommFail store the raw byte, so a cast is needed
    /// to read them as these enums.
    /// </summary>
    public enum GroupStatuses : byte {
      Watering = 0,
      InProgram = 1,
      Finished = 2,
      Waiting = 3,
      Stop = 4,
      WaitToRelease = 5
    }
    /// <summary>
    /// The default byte value 0 of IntervalType means EndToStart.
    /// </summary>
    public enum IntervalTypes : byte {
      EndToStart = 0,
      StartToStart = 1
    }
    /// <summary>
    /// Off is 0, so a condition check left at its default byte value reads as Off.
    /// </summary>
    public enum CondCheckTypes : byte {
      On = 1,
      Off = 0,
      High = 2,
      LowSame = 3
    }
    /// <summary>
    /// The default byte value 0 of ActionOnCommFail means NoAction.
    /// </summary>
    public enum OnCommFailActionOptions : byte {
      NoAction = 0,
      Wait = 1,
      Stop = 2
    }
    #endregion

    #region Properties
    /// <summary>
    /// Gets or sets the values for the Id property.
    /// </summary>
    [DataMember]
    public int Id {
      get { return _Id; }
      // Every setter goes through SetValue with the property name as a string, so a renamed
      // property must have its string changed to match, or the change is reported under the old
      // name.
      set { SetValue(value, ref _Id, "Id"); }
    }
    private int _Id;

    /// <summary>
    /// Gets or sets the values for the FieldUnitId property.
    /// </summary>
    [DataMember]
    public int FieldUnitId {
      get { return _FieldUnitId; }
      set { SetValue(value, ref _FieldUnitId, "FieldUnitId"); }
    }
    private int _FieldUnitId;

    /// <summary>
    /// Gets or sets the values for the Group_Status property.
    /// </summary>
    [DataMember]
    public byte Group_Status {
      get { return _Group_Status; }
      set { SetValue(value, ref _Group_Status, "Group_Status"); }
    }
    private byte _Group_Status;

    /// <summary>
    /// Gets or sets the values for the CurrentProgram property.
    /// </summary>
    [DataMember]
    public int CurrentProgram {
      get { return _CurrentProgram; }
      set { SetValue(value, ref _CurrentProgram, "CurrentProgram"); }
    }
    private int _CurrentProgram;

    /// <summary>
    /// Gets or sets the values for the FirstProgram property.
    /// </summary>
    [DataMember]
    public int FirstProgram {
      get { return _FirstProgram; }
      set { SetValue(value, ref _FirstProgram, "FirstProgram"); }
    }
    private int _FirstProgram;

    /// <summary>
    /// Gets or sets the values for the StartTime property.
    /// </summary>
    [DataMember]
    public int StartTime {
      get { return _StartTime; }
      set { SetValue(value, ref _StartTime, "StartTime"); }
    }
    private int _StartTime;

    /// <summary>
    /// Gets or sets the values for the StopTime property.
    /// </summary>
    [DataMember]
    public Nullable<int> StopTime {
      // Null is allowed here, unlike StartTime, which is always an int with 0 as its default.
      get { return _StopTime; }
      set { SetValue(value, ref _StopTime, "StopTime"); }
    }
    private Nullable<int> _StopTime;

    /// <summary>
    /// Gets or sets the values for the StartCondCheck property.
    /// </summary>
    [DataMember]
    public byte StartCondCheck {
      get { return _StartCondCheck; }
      set { SetValue(value, ref _StartCondCheck, "StartCondCheck"); }
    }
    private byte _StartCondCheck;

    /// <summary>
    /// Gets or sets the values for the StartCondElement property.
    /// </summary>
    [DataMember]
    public int StartCondElement {
      get { return _StartCondElement; }
      set { SetValue(value, ref _StartCondElement, "StartCondElement"); }
    }
    private int _StartCondElement;

    /// <summary>
    /// Gets or sets the values for the StartCondElementType property.
    /// </summary>
    [DataMember]
    public byte StartCondElementType {
      get { return _StartCondElementType; }
      set { SetValue(value, ref _StartCondElementType, "StartCondElementType"); }
    }
    private byte _StartCondElementType;

    /// <summary>
    /// Gets or sets the values for the WaitCondCheck property.
    /// </summary>
    [DataMember]
    public byte WaitCondCheck {
      get { return _WaitCondCheck; }
      set { SetValue(value, ref _WaitCondCheck, "WaitCondCheck"); }
    }
    private byte _WaitCondCheck;

    /// <summary>
    /// Gets or sets the values for the WaitCondElement property.
    /// </summary>
    [DataMember]
    public int WaitCondElement {
      get { return _WaitCondElement; }
      set { SetValue(value, ref _WaitCondElement, "WaitCondElement"); }
    }
    private int _WaitCondElement;

    /// <summary>
    /// Gets or sets the values for the WaitCondElementType property.
    /// </summary>
    [DataMember]
    public byte WaitCondElementType {
      get { return _WaitCondElementType; }
      set { SetValue(value, ref _WaitCondElementType, "WaitCondElementType"); }
    }
    private byte _WaitCondElementType;

    /// <summary>
    /// Gets or sets the values for the StopCondCheck property.
    /// </summary>
    [DataMember]
    public byte StopCondCheck {
      get { return _StopCondCheck; }
      set { SetValue(value, ref _StopCondCheck, "StopCondCheck"); }
    }
    private byte _StopCondCheck;

    /// <summary>
    /// Gets or sets the values for the StopCondElement property.
    /// </summary>
    [DataMember]
    public int StopCondElement {
      get { return _StopCondElement; }
      set { SetValue(value, ref _StopCondElement, "StopCondElement"); }
    }
    private int _StopCondElement;

    /// <summary>
    /// Gets or sets the values for the StopCondElementType property.
    /// </summary>
    [DataMember]
    public byte StopCondElementType {
      get { return _StopCondElementType; }
      set { SetValue(value, ref _StopCondElementType, "StopCondElementType"); }
    }
    private byte _StopCondElementType;

    /// <summary>
    /// Gets or sets the values for the DayInterval property.
    /// </summary>
    [DataMember]
    public byte DayInterval {
      get { return _DayInterval; }
      set { SetValue(value, ref _DayInterval, "DayInterval"); }
    }
    private byte _DayInterval;

    /// <summary>
    /// Gets or sets the values for the IrrigationDays property.
    /// </summary>
    [DataMember]
    public int IrrigationDays {
      get { return _IrrigationDays; }
      set { SetValue(value, ref _IrrigationDays, "IrrigationDays"); }
    }
    private int _IrrigationDays;

    /// <summary>
    /// Gets or sets the values for the NumberOfCycles property.
    /// </summary>
    [DataMember]
    public byte NumberOfCycles {
      get { return _NumberOfCycles; }
      set { SetValue(value, ref _NumberOfCycles, "NumberOfCycles"); }
    }
    private byte _NumberOfCycles;

    /// <summary>
    /// Gets or sets the values for the IntervalBetweenCycles property.
    /// </summary>
    [DataMember]
    public int IntervalBetweenCycles {
      get { return _IntervalBetweenCycles; }
      set { SetValue(value, ref _IntervalBetweenCycles, "IntervalBetweenCycles"); }
    }
    private int _IntervalBetweenCycles;

    /// <summary>
    /// Gets or sets the values for the RemainingDays property.
    /// </summary>
    [DataMember]
    public int RemainingDays {
      get { return _RemainingDays; }
      set { SetValue(value, ref _RemainingDays, "RemainingDays"); }
    }
    private int _RemainingDays;

    /// <summary>
    /// Gets or sets the values for the NextStartTime property.
    /// </summary>
    [DataMember]
    public Nullable<DateTime> NextStartTime {
      // Null is allowed for NextStartTime, LastUpdate and LastSample; code reading them must
      // handle a missing value.
      get { return _NextStartTime; }
      set { SetValue(value, ref _NextStartTime, "NextStartTime"); }
    }
    private Nullable<DateTime> _NextStartTime;

    /// <summary>
    /// Gets or sets the values for the ReadyStartTime property.
    /// </summary>
    [DataMember]
    public int ReadyStartTime {
      get { return _ReadyStartTime; }
      set { SetValue(value, ref _ReadyStartTime, "ReadyStartTime"); }
    }
    private int _ReadyStartTime;

    /// <summary>
    /// Gets or sets the values for the ActionOnCommFail property.
    /// </summary>
    [DataMember]
    public byte ActionOnCommFail {
      get { return _ActionOnCommFail; }
      set { SetValue(value, ref _ActionOnCommFail, "ActionOnCommFail"); }
    }
    private byte _ActionOnCommFail;

    /// <summary>
    /// Gets or sets the values for the IntervalType property.
    /// </summary>
    [DataMember]
    public byte IntervalType {
      get { return _IntervalType; }
      set { SetValue(value, ref _IntervalType, "IntervalType"); }
    }
    private byte _IntervalType;

    /// <summary>
    /// Gets or sets the values for the GroupSuspend property.
    /// </summary>
    [DataMember]
    public bool GroupSuspend {
      get { return _GroupSuspend; }
      set { SetValue(value, ref _GroupSuspend, "GroupSuspend"); }
    }
    private bool _GroupSuspend;

    /// <summary>
    /// Gets or sets the values for the HasPendingIrrigateRemaining property.
    /// </summary>
    [DataMember]
    public bool HasPendingIrrigateRemaining {
      get { return _HasPendingIrrigateRemaining; }
      set { SetValue(value, ref _HasPendingIrrigateRemaining, "HasPendingIrrigateRemaining"); }
    }
    private bool _HasPendingIrrigateRemaining;

    /// <summary>
    /// Gets or sets the values for the InPendingIrrigateRemaining property.
    /// </summary>
    [DataMember]
    public bool InPendingIrrigateRemaining {
      get { return _InPendingIrrigateRemaining; }
      set { SetValue(value, ref _InPendingIrrigateRemaining, "InPendingIrrigateRemaining"); }
    }
    private bool _InPendingIrrigateRemaining;

    /// <summary>
    /// Gets or sets the values for the InternalNumber property.
    /// </summary>
    [DataMember]
    public int InternalNumber {
      get { return _InternalNumber; }
      set { SetValue(value, ref _InternalNumber, "InternalNumber"); }
    }
    private int _InternalNumber;

    /// <summary>
    /// Gets or sets the values for the Name property.
    /// </summary>
    [DataMember]
    public string Name {
      get { return _Name; }
      set { SetValue(value, ref _Name, "Name"); }
    }
    private string _Name;

    /// <summary>
    /// Gets or sets the values for the AccessId property.
    /// </summary>
    [DataMember]
    public int AccessId {
      get { return _AccessId; }
      set { SetValue(value, ref _AccessId, "AccessId"); }
    }
    private int _AccessId;

    /// <summary>
    /// Gets or sets the values for the IsBurst property.
    /// </summary>
    [DataMember]
    public bool IsBurst {
      get { return _IsBurst; }
      set { SetValue(value, ref _IsBurst, "IsBurst"); }
    }
    private bool _IsBurst;

    /// <summary>
    /// Gets or sets the values for the LastUpdate property.
    /// </summary>
    [DataMember]
    public Nullable<DateTime> LastUpdate {
      get { return _LastUpdate; }
      set { SetValue(value, ref _LastUpdate, "LastUpdate"); }
    }
    private Nullable<DateTime> _LastUpdate;

    /// <summary>
    /// Gets or sets the values for the LastSample property.
    /// </summary>
    [DataMember]
    public Nullable<DateTime> LastSample {
      get { return _LastSample; }
      set { SetValue(value, ref _LastSample, "LastSample"); }
    }
    private Nullable<DateTime> _LastSample;

    /// <summary>
    /// Gets or sets the values for the RemainingCycles property.
    /// </summary>
    [DataMember]
    public byte RemainingCycles {
      get { return _RemainingCycles; }
      set { SetValue(value, ref _RemainingCycles, "RemainingCycles"); }
    }
    private byte _RemainingCycles;

    /// <summary>
    /// Gets or sets the values for the PendingRequest property.
    /// </summary>
    [DataMember]
    public int PendingRequest {
      get { return _PendingRequest; }
      set { SetValue(value, ref _PendingRequest, "PendingRequest"); }
    }
    private int _PendingRequest;

    /// <summary>
    /// Gets or sets the values for the WaitClosingDelay property.
    /// </summary>
    [DataMember]
    public bool WaitClosingDelay {
      get { return _WaitClosingDelay; }
      set { SetValue(value, ref _WaitClosingDelay, "WaitClosingDelay"); }
    }
    private bool _WaitClosingDelay;

    /// <summary>
    /// Gets or sets the values for the TimeStamp property.
    /// </summary>
    [DataMember]
    public int TimeStamp {
      get { return _TimeStamp; }
      set { SetValue(value, ref _TimeStamp, "TimeStamp"); }
    }
    private int _TimeStamp;

    /// <summary>
    /// Marked as a data member so the program list travels with the group. With IsReference set on
    /// the class, shared or cyclic references between groups and programs serialize once and are
    /// rejected nowhere.
    /// </summary>
    [DataMember]
    public ChangeTrackingCollection<IrrigationProgram> IrrigationPrograms {
      get { return _IrrigationPrograms; }
      set {
        // Returning early only while tracking avoids re-owning the same collection and raising a
        // needless change notification; when tracking is off the setter still runs so that the
        // owner is set.
        if (InTracking && Object.Equals(value, _IrrigationPrograms)) return;
        _IrrigationPrograms = value;
        // The collection is given this group as owner under the name "IrrigationPrograms", so
        // changes to the programs are reported against this property. A null value is stored but
        // gets no owner.
        if (_IrrigationPrograms != null) _IrrigationPrograms.SetOwner(this, "IrrigationPrograms");
        // The change is announced only while tracking is on, so assigning the collection outside
        // tracking leaves no change on this entity.
        if (InTracking) NotifyPropertyChanged("IrrigationPrograms");
      }
    }
    private ChangeTrackingCollection<IrrigationProgram> _IrrigationPrograms;

    /// <summary>
    /// EntityIdentifier and _entityIdentity are private but marked for both JSON and data contract
    /// serialization, so they survive a round trip between client and service.
    /// </summary>
    [JsonProperty]
    [DataMember]
    private Guid EntityIdentifier { get; set; }
    [JsonProperty]
    [DataMember]
    private Guid _entityIdentity = default(Guid);
    bool IEquatable<IrrigationGroup>.Equals(IrrigationGroup other) {
      // When EntityIdentifier still holds the empty Guid, identity falls back to the object's own
      // Equals. Two unassigned groups therefore never match by identifier. Other must not be null,
      // or reading its identifier throws.
      if (EntityIdentifier != default(System.Guid)) {
        return this.EntityIdentifier == other.EntityIdentifier;
      } else {
        return this.Equals(other);
      }
    }

    #endregion


  }
}
