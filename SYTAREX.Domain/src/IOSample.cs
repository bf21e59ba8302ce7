/*
 * Describes the setup of one input or output sample: whether to record history, a field-unit range
 * type with its bounds, scaled bounds, normal and valid bounds, a hysteresis and a decimal-place
 * count. As an Entity Framework complex type it is stored in the columns of the entity that owns
 * it, so it has no key; GetId therefore returns 0. Each setter notifies only when the value really
 * changes. Unlike the keyed history classes, it declares its tracking state and modified-property
 * list itself and keeps them out of the database mapping.
 */
namespace SYTAREX.Domain {
  using System;
  using System.Collections.Generic;
  using System.ComponentModel.DataAnnotations;
  using System.ComponentModel.DataAnnotations.Schema;
  using System.Runtime.Serialization;
  using Newtonsoft.Json;
  using TrackableEntities;
  using TrackableEntities.Client;

  /// <summary>
  /// A complex type has no identity of its own in Entity Framework and is saved and loaded only as
  /// part of its owning entity.
  /// </summary>
  [ComplexType]
  public class IOSample : ModelBase<IOSample>, IEquatable<IOSample>, ITrackable, IValidatedModel {
    /// <summary>
    /// Always returns 0, whatever the field values, since the type has no Id property.
    /// </summary>
    public int GetId()
    {
      return 0;
    }

    #region Primitive Properties

    /// <summary>
    /// A bool, so setting it to its current value does nothing; only a flip from false to true or
    /// back notifies.
    /// </summary>
    [DataMember]
    public bool RecordHistory {
      get { return _RecordHistory; }
      set {
        if (Equals(value, _RecordHistory)) return;
        _RecordHistory = value;
        NotifyPropertyChanged();
      }
    }
    private bool _RecordHistory;

    [DataMember]
    public int FieldUnitRangeType {
      get { return _FieldUnitRangeType; }
      set {
        if (Equals(value, _FieldUnitRangeType)) return;
        _FieldUnitRangeType = value;
        NotifyPropertyChanged();
      }
    }
    private int _FieldUnitRangeType;

    /// <summary>
    /// No setter compares a minimum with its maximum; each bound is stored on its own, so a caller
    /// that moves both ends can leave the pair inverted between its two assignments.
    /// </summary>
    [DataMember]
    public double FieldUnitMinimumRange {
      get { return _FieldUnitMinimumRange; }
      set {
        if (Equals(value, _FieldUnitMinimumRange)) return;
        _FieldUnitMinimumRange = value;
        NotifyPropertyChanged();
      }
    }
    private double _FieldUnitMinimumRange;

    [DataMember]
    public double FieldUnitMaximumRange {
      get { return _FieldUnitMaximumRange; }
      set {
        // Boxed double equality treats NaN as equal to NaN and -0.0 as equal to 0.0, so those
        // reassignments keep the old value and raise nothing.
        if (Equals(value, _FieldUnitMaximumRange)) return;
        _FieldUnitMaximumRange = value;
        NotifyPropertyChanged();
      }
    }
    private double _FieldUnitMaximumRange;

    [DataMember]
    public double ScaledMinimumRange {
      get { return _ScaledMinimumRange; }
      set {
        if (Equals(value, _ScaledMinimumRange)) return;
        _ScaledMinimumRange = value;
        NotifyPropertyChanged();
      }
    }
    private double _ScaledMinimumRange;

    [DataMember]
    public double ScaledMaximumRange {
      get { return _ScaledMaximumRange; }
      set {
        if (Equals(value, _ScaledMaximumRange)) return;
        _ScaledMaximumRange = value;
        NotifyPropertyChanged();
      }
    }
    private double _ScaledMaximumRange;

    /// <summary>
    /// Stored as given; no setter here checks its sign or applies it to the normal or valid bounds.
    /// </summary>
    [DataMember]
    public double Hysteresis {
      get { return _Hysteresis; }
      set {
        if (Equals(value, _Hysteresis)) return;
        _Hysteresis = value;
        NotifyPropertyChanged();
      }
    }
    private double _Hysteresis;

    [DataMember]
    public double NormalMinimumRange {
      get { return _NormalMinimumRange; }
      set {
        if (Equals(value, _NormalMinimumRange)) return;
        _NormalMinimumRange = value;
        NotifyPropertyChanged();
      }
    }
    private double _NormalMinimumRange;

    [DataMember]
    public double NormalMaximumRange {
      get { return _NormalMaximumRange; }
      set {
        if (Equals(value, _NormalMaximumRange)) return;
        _NormalMaximumRange = value;
        NotifyPropertyChanged();
      }
    }
    private double _NormalMaximumRange;

    [DataMember]
    public double ValidMinimumRange {
      get { return _ValidMinimumRange; }
      set {
        if (Equals(value, _ValidMinimumRange)) return;
        _ValidMinimumRange = value;
        NotifyPropertyChanged();
      }
    }
    private double _ValidMinimumRange;

    [DataMember]
    public double ValidMaximumRange {
      get { return _ValidMaximumRange; }
      set {
        if (Equals(value, _ValidMaximumRange)) return;
        _ValidMaximumRange = value;
        NotifyPropertyChanged();
      }
    }
    private double _ValidMaximumRange;

    /// <summary>
    /// A plain int with no range check here, so negative counts are stored as they are.
    /// </summary>
    [DataMember]
    public int DecimalPlaces {
      get { return _DecimalPlaces; }
      set {
        if (Equals(value, _DecimalPlaces)) return;
        _DecimalPlaces = value;
        NotifyPropertyChanged();
      }
    }
    private int _DecimalPlaces;

    #endregion

    #region Change Tracking

    /// <summary>
    /// NotMapped keeps the tracking state out of the database columns while DataMember still sends
    /// it through serialization.
    /// </summary>
    [DataMember]
    [NotMapped]
    public TrackingState TrackingState { get; set; }

    /// <summary>
    /// An auto-property that is null until something assigns a list.
    /// </summary>
    [DataMember]
    [NotMapped]
    public List<string> ModifiedProperties { get; set; }

    #region Change Tracking Methods

    [JsonProperty, DataMember]
    Guid _entityIdentity;

    /// <summary>
    /// Hides the inherited EntityIdentifier and is also left out of the mapping, so it lives only
    /// in memory and in serialized form.
    /// </summary>
    [JsonProperty, DataMember]
    [NotMapped]
    new private Guid EntityIdentifier { get; set; }

    /// <summary>
    /// A non-empty identifier decides equality by itself. With the empty Guid, Equals(other) binds
    /// to an inherited Equals, not to this explicit one, so the call does not recurse.
    /// </summary>
    bool IEquatable<IOSample>.Equals(IOSample other) {
      if (EntityIdentifier != default(Guid))
        return EntityIdentifier == other.EntityIdentifier;
      return Equals(other);
    } 

    #endregion

    #endregion

  }
}
