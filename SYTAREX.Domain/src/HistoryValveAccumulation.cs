/*
 * Holds one valve accumulation history sample: the valve, its time, a running total with a
 * per-sample delta for time and for quantity, and the same total and delta pair for each of four
 * fertilizer slots, each slot tagged with its own type. Times are ints and quantities are doubles
 * throughout, so time totals wrap in an unchecked context once they pass int.MaxValue. Every
 * setter compares with its backing field and calls NotifyPropertyChanged only when the value
 * really changes. Nothing in the class links an accumulated value to its delta, a slot to its
 * type, or Time to TimeStamp; callers set each field themselves. Equality uses a private Guid when
 * one is set, and otherwise an inherited Equals.
 */
namespace SYTAREX.Domain {
  using System;
  using System.ComponentModel.DataAnnotations;
  using System.ComponentModel.DataAnnotations.Schema;
  using System.Runtime.Serialization;
  using Newtonsoft.Json;
  using TrackableEntities;
  using TrackableEntities.Client;

  /// <summary>
  /// IsReference on the data contract and on the JSON object makes both serializers emit an
  /// instance once and refer to it later, keeping one identity for an instance that appears twice
  /// in a graph.
  /// </summary>
  [Serializable, DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models"), JsonObject(IsReference = true)]
  public class HistoryValveAccumulation : ModelBase<HistoryValveAccumulation>, IEquatable<HistoryValveAccumulation>, ITrackable, IValidatedModel {
    /// <summary>
    /// Returns Id, which is 0 until it is assigned.
    /// </summary>
    public int GetId()
    {
      return Id;
    }

    #region Primitive Properties

    [DataMember]
    public int Id {
      get { return _Id; }
      set {
        if (Equals(value, _Id)) return;
        _Id = value;
        NotifyPropertyChanged();
      }
    }
    private int _Id;

    [DataMember]
    public DateTime Time {
      get { return _Time; }
      set {
        // DateTime equality ignores Kind, so the same ticks with another Kind count as no change.
        if (Equals(value, _Time)) return;
        _Time = value;
        NotifyPropertyChanged();
      }
    }
    private DateTime _Time;

    [DataMember]
    public int ValveId {
      get { return _ValveId; }
      set {
        if (Equals(value, _ValveId)) return;
        _ValveId = value;
        NotifyPropertyChanged();
      }
    }
    private int _ValveId;

    /// <summary>
    /// Totals and deltas are plain ints here; adding to AccTime past 2147483647 wraps to a negative
    /// value in an unchecked context.
    /// </summary>
    [DataMember]
    public int AccTime {
      get { return _AccTime; }
      set {
        if (Equals(value, _AccTime)) return;
        _AccTime = value;
        NotifyPropertyChanged();
      }
    }
    private int _AccTime;

    /// <summary>
    /// Stored independently of AccTime; assigning one never recomputes the other.
    /// </summary>
    [DataMember]
    public int DeltaTime {
      get { return _DeltaTime; }
      set {
        if (Equals(value, _DeltaTime)) return;
        _DeltaTime = value;
        NotifyPropertyChanged();
      }
    }
    private int _DeltaTime;

    [DataMember]
    public double AccQuantity {
      get { return _AccQuantity; }
      set {
        // NaN equals NaN and 0.0 equals -0.0 under boxed double equality, so these reassignments
        // are skipped without notification.
        if (Equals(value, _AccQuantity)) return;
        _AccQuantity = value;
        NotifyPropertyChanged();
      }
    }
    private double _AccQuantity;

    [DataMember]
    public double DeltaQuantity {
      get { return _DeltaQuantity; }
      set {
        if (Equals(value, _DeltaQuantity)) return;
        _DeltaQuantity = value;
        NotifyPropertyChanged();
      }
    }
    private double _DeltaQuantity;

    /// <summary>
    /// Slot 1 type; it pairs by number with AccFert1Time, DeltaFert1Time, AccFert1Quantity and
    /// DeltaFert1Quantity below, and the same holds for slots 2 to 4.
    /// </summary>
    [DataMember]
    public int Fert1Type {
      get { return _Fert1Type; }
      set {
        if (Equals(value, _Fert1Type)) return;
        _Fert1Type = value;
        NotifyPropertyChanged();
      }
    }
    private int _Fert1Type;

    [DataMember]
    public int Fert2Type {
      get { return _Fert2Type; }
      set {
        if (Equals(value, _Fert2Type)) return;
        _Fert2Type = value;
        NotifyPropertyChanged();
      }
    }
    private int _Fert2Type;

    [DataMember]
    public int Fert3Type {
      get { return _Fert3Type; }
      set {
        if (Equals(value, _Fert3Type)) return;
        _Fert3Type = value;
        NotifyPropertyChanged();
      }
    }
    private int _Fert3Type;

    [DataMember]
    public int Fert4Type {
      get { return _Fert4Type; }
      set {
        if (Equals(value, _Fert4Type)) return;
        _Fert4Type = value;
        NotifyPropertyChanged();
      }
    }
    private int _Fert4Type;

    /// <summary>
    /// The slot 1 accumulated time, with its delta in DeltaFert1Time; as with the valve totals, the
    /// pair is not kept in step by any setter.
    /// </summary>
    [DataMember]
    public int AccFert1Time {
      get { return _AccFert1Time; }
      set {
        if (Equals(value, _AccFert1Time)) return;
        _AccFert1Time = value;
        NotifyPropertyChanged();
      }
    }
    private int _AccFert1Time;

    [DataMember]
    public int DeltaFert1Time {
      get { return _DeltaFert1Time; }
      set {
        if (Equals(value, _DeltaFert1Time)) return;
        _DeltaFert1Time = value;
        NotifyPropertyChanged();
      }
    }
    private int _DeltaFert1Time;

    /// <summary>
    /// The slot 1 accumulated quantity as a double; a setter call with a value equal to the stored
    /// one, including NaN over NaN, does nothing.
    /// </summary>
    [DataMember]
    public double AccFert1Quantity {
      get { return _AccFert1Quantity; }
      set {
        if (Equals(value, _AccFert1Quantity)) return;
        _AccFert1Quantity = value;
        NotifyPropertyChanged();
      }
    }
    private double _AccFert1Quantity;

    [DataMember]
    public double DeltaFert1Quantity {
      get { return _DeltaFert1Quantity; }
      set {
        if (Equals(value, _DeltaFert1Quantity)) return;
        _DeltaFert1Quantity = value;
        NotifyPropertyChanged();
      }
    }
    private double _DeltaFert1Quantity;

    /// <summary>
    /// Slot 2 repeats the slot 1 layout: accumulated and delta time as ints, then accumulated and
    /// delta quantity as doubles.
    /// </summary>
    [DataMember]
    public int AccFert2Time {
      get { return _AccFert2Time; }
      set {
        if (Equals(value, _AccFert2Time)) return;
        _AccFert2Time = value;
        NotifyPropertyChanged();
      }
    }
    private int _AccFert2Time;

    [DataMember]
    public int DeltaFert2Time {
      get { return _DeltaFert2Time; }
      set {
        if (Equals(value, _DeltaFert2Time)) return;
        _DeltaFert2Time = value;
        NotifyPropertyChanged();
      }
    }
    private int _DeltaFert2Time;

    [DataMember]
    public double AccFert2Quantity {
      get { return _AccFert2Quantity; }
      set {
        if (Equals(value, _AccFert2Quantity)) return;
        _AccFert2Quantity = value;
        NotifyPropertyChanged();
      }
    }
    private double _AccFert2Quantity;

    [DataMember]
    public double DeltaFert2Quantity {
      get { return _DeltaFert2Quantity; }
      set {
        if (Equals(value, _DeltaFert2Quantity)) return;
        _DeltaFert2Quantity = value;
        NotifyPropertyChanged();
      }
    }
    private double _DeltaFert2Quantity;

    /// <summary>
    /// Slot 3 follows the same four-field layout and the same change-only notification rule.
    /// </summary>
    [DataMember]
    public int AccFert3Time {
      get { return _AccFert3Time; }
      set {
        if (Equals(value, _AccFert3Time)) return;
        _AccFert3Time = value;
        NotifyPropertyChanged();
      }
    }
    private int _AccFert3Time;

    [DataMember]
    public int DeltaFert3Time {
      get { return _DeltaFert3Time; }
      set {
        if (Equals(value, _DeltaFert3Time)) return;
        _DeltaFert3Time = value;
        NotifyPropertyChanged();
      }
    }
    private int _DeltaFert3Time;

    [DataMember]
    public double AccFert3Quantity {
      get { return _AccFert3Quantity; }
      set {
        if (Equals(value, _AccFert3Quantity)) return;
        _AccFert3Quantity = value;
        NotifyPropertyChanged();
      }
    }
    private double _AccFert3Quantity;

    [DataMember]
    public double DeltaFert3Quantity {
      get { return _DeltaFert3Quantity; }
      set {
        if (Equals(value, _DeltaFert3Quantity)) return;
        _DeltaFert3Quantity = value;
        NotifyPropertyChanged();
      }
    }
    private double _DeltaFert3Quantity;

    /// <summary>
    /// Slot 4 is the last fertilizer slot; the class has no collection form of the slots, so code
    /// handling all four must address each group of fields by name.
    /// </summary>
    [DataMember]
    public int AccFert4Time {
      get { return _AccFert4Time; }
      set {
        if (Equals(value, _AccFert4Time)) return;
        _AccFert4Time = value;
        NotifyPropertyChanged();
      }
    }
    private int _AccFert4Time;

    [DataMember]
    public int DeltaFert4Time {
      get { return _DeltaFert4Time; }
      set {
        if (Equals(value, _DeltaFert4Time)) return;
        _DeltaFert4Time = value;
        NotifyPropertyChanged();
      }
    }
    private int _DeltaFert4Time;

    [DataMember]
    public double AccFert4Quantity {
      get { return _AccFert4Quantity; }
      set {
        if (Equals(value, _AccFert4Quantity)) return;
        _AccFert4Quantity = value;
        NotifyPropertyChanged();
      }
    }
    private double _AccFert4Quantity;

    [DataMember]
    public double DeltaFert4Quantity {
      get { return _DeltaFert4Quantity; }
      set {
        if (Equals(value, _DeltaFert4Quantity)) return;
        _DeltaFert4Quantity = value;
        NotifyPropertyChanged();
      }
    }
    private double _DeltaFert4Quantity;

    /// <summary>
    /// An integer stamp kept apart from Time; setting either leaves the other unchanged.
    /// </summary>
    [DataMember]
    public int TimeStamp {
      get { return _TimeStamp; }
      set {
        if (Equals(value, _TimeStamp)) return;
        _TimeStamp = value;
        NotifyPropertyChanged();
      }
    }
    private int _TimeStamp;

    #endregion

    #region Change Tracking

    #region Change Tracking Methods

    [JsonProperty, DataMember]
    Guid _entityIdentity;

    /// <summary>
    /// Hides the inherited EntityIdentifier, so the Equals below sees this private property and not
    /// the base one.
    /// </summary>
    [JsonProperty, DataMember]
    new private Guid EntityIdentifier { get; set; }

    /// <summary>
    /// Matches by identifier alone when it is non-empty, even if every other field differs.
    /// Otherwise it defers to an inherited Equals, which cannot bind to this explicit
    /// implementation, so there is no recursion.
    /// </summary>
    bool IEquatable<HistoryValveAccumulation>.Equals(HistoryValveAccumulation other) {
      if (EntityIdentifier != default(Guid))
        return EntityIdentifier == other.EntityIdentifier;
      return Equals(other);
    } 

    #endregion

    #endregion

  }
}
