/*
 * Holds one logged history record: a time, an element reference made of a type, an id and a
 * property code, a numeric value, a source code and an integer Id. Every property setter compares
 * the incoming value with its backing field and calls NotifyPropertyChanged only when the value
 * really differs, so assigning the same value again changes nothing and raises nothing. Equality
 * between records goes first through a private Guid identifier when one is set, and otherwise
 * through an inherited Equals.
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
  /// IsReference on both the data contract and the JSON object makes each serializer write an
  /// instance once and refer back to it afterwards, so a record reached twice in one graph keeps a
  /// single identity when read back.
  /// </summary>
  [Serializable, DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models"), JsonObject(IsReference = true)]
  public class HistoryLogger : ModelBase<HistoryLogger>, IEquatable<HistoryLogger>, ITrackable, IValidatedModel {
    /// <summary>
    /// Returns the Id property, which is 0 until Id is assigned.
    /// </summary>
    public int GetId()
    {
      return Id;
    }

    #region Primitive Properties

    [DataMember]
    public DateTime Time {
      get { return _Time; }
      set {
        // DateTime equality compares ticks and ignores Kind, so assigning the same instant with a
        // different Kind is dropped and the stored Kind stays.
        if (Equals(value, _Time)) return;
        _Time = value;
        NotifyPropertyChanged();
      }
    }
    private DateTime _Time;

    [DataMember]
    public short ElementType {
      get { return _ElementType; }
      set {
        if (Equals(value, _ElementType)) return;
        _ElementType = value;
        NotifyPropertyChanged();
      }
    }
    private short _ElementType;

    [DataMember]
    public int ElementId {
      get { return _ElementId; }
      set {
        if (Equals(value, _ElementId)) return;
        _ElementId = value;
        NotifyPropertyChanged();
      }
    }
    private int _ElementId;

    [DataMember]
    public double Value {
      get { return _Value; }
      set {
        // Boxed double equality treats NaN as equal to NaN and 0.0 as equal to -0.0, so either
        // reassignment keeps the old value and raises no notification.
        if (Equals(value, _Value)) return;
        _Value = value;
        NotifyPropertyChanged();
      }
    }
    private double _Value;

    [DataMember]
    public byte Source {
      get { return _Source; }
      set {
        if (Equals(value, _Source)) return;
        _Source = value;
        NotifyPropertyChanged();
      }
    }
    private byte _Source;

    [DataMember]
    public byte ElementProperty {
      get { return _ElementProperty; }
      set {
        if (Equals(value, _ElementProperty)) return;
        _ElementProperty = value;
        NotifyPropertyChanged();
      }
    }
    private byte _ElementProperty;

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

    #endregion

    #region Change Tracking

    #region Change Tracking Methods

    [JsonProperty, DataMember]
    Guid _entityIdentity;

    [JsonProperty, DataMember]
    new private Guid EntityIdentifier { get; set; }

    /// <summary>
    /// When the identifier is set, two records match by identifier alone, whatever their data. When
    /// it is the empty Guid, Equals(other) binds to an inherited Equals and not to this explicit
    /// implementation, so there is no recursion.
    /// </summary>
    bool IEquatable<HistoryLogger>.Equals(HistoryLogger other) {
      if (EntityIdentifier != default(Guid))
        return EntityIdentifier == other.EntityIdentifier;
      return Equals(other);
    } 

    #endregion

    #endregion

  }
}
