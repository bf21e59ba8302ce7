/*
 * Holds one accumulation history sample for an entity chosen by EntityType and EntityId, under one
 * FertType. It carries a running Accumulator with the Delta for this sample, plus both a DateTime
 * Time and an integer TimeStamp. Every setter stores its value and calls NotifyPropertyChanged
 * only when the value differs from the current one. Equality uses a private Guid identifier when
 * one is set, and otherwise falls back to an inherited Equals.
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
  /// Both serializers keep object references, so an instance shared within a graph is written once
  /// and referenced afterwards.
  /// </summary>
  [Serializable, DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models"), JsonObject(IsReference = true)]
  public class HistoryMeterAccumulation : ModelBase<HistoryMeterAccumulation>, IEquatable<HistoryMeterAccumulation>, ITrackable, IValidatedModel {
    /// <summary>
    /// Returns Id unchanged; it is 0 for a record whose Id has not been assigned.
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
    public int EntityType {
      get { return _EntityType; }
      set {
        if (Equals(value, _EntityType)) return;
        _EntityType = value;
        NotifyPropertyChanged();
      }
    }
    private int _EntityType;

    [DataMember]
    public int EntityId {
      get { return _EntityId; }
      set {
        if (Equals(value, _EntityId)) return;
        _EntityId = value;
        NotifyPropertyChanged();
      }
    }
    private int _EntityId;

    [DataMember]
    public int FertType {
      get { return _FertType; }
      set {
        if (Equals(value, _FertType)) return;
        _FertType = value;
        NotifyPropertyChanged();
      }
    }
    private int _FertType;

    /// <summary>
    /// No setter ties Accumulator to Delta, so a caller that keeps them consistent must set both;
    /// each one notifies on its own.
    /// </summary>
    [DataMember]
    public double Accumulator {
      get { return _Accumulator; }
      set {
        // Boxed double equality counts NaN equal to NaN and 0.0 equal to -0.0, so such
        // reassignments are ignored.
        if (Equals(value, _Accumulator)) return;
        _Accumulator = value;
        NotifyPropertyChanged();
      }
    }
    private double _Accumulator;

    [DataMember]
    public double Delta {
      get { return _Delta; }
      set {
        if (Equals(value, _Delta)) return;
        _Delta = value;
        NotifyPropertyChanged();
      }
    }
    private double _Delta;

    [DataMember]
    public DateTime Time {
      get { return _Time; }
      set {
        // Only ticks are compared, so a value that differs from the stored one only in DateTime
        // Kind is not stored.
        if (Equals(value, _Time)) return;
        _Time = value;
        NotifyPropertyChanged();
      }
    }
    private DateTime _Time;

    /// <summary>
    /// Time and TimeStamp are independent fields; setting one does not update the other.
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
    /// Hides the inherited EntityIdentifier, so the Equals below reads this private copy.
    /// </summary>
    [JsonProperty, DataMember]
    new private Guid EntityIdentifier { get; set; }

    /// <summary>
    /// With a non-empty identifier, two records match by identifier alone. With the empty Guid the
    /// call goes to an inherited Equals, which is not this explicit implementation, so it does not
    /// call itself.
    /// </summary>
    bool IEquatable<HistoryMeterAccumulation>.Equals(HistoryMeterAccumulation other) {
      if (EntityIdentifier != default(Guid))
        return EntityIdentifier == other.EntityIdentifier;
      return Equals(other);
    } 

    #endregion

    #endregion

  }
}
