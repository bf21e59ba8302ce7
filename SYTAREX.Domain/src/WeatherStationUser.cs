/*
 * Client-side trackable entity linking a user id to a weather station with an integer Authority
 * and a double Value, serializable via DataContract and Json.NET with references preserved. Each
 * setter returns early when the new value equals the old, raising a notification only on change.
 * Assigning WeatherStation rebuilds its single-item ChangeTrackingCollection and sets
 * WeatherStationId from the station's Id, or to 0 on null.
 */
namespace SYTAREX.Domain
{
	using System;
	using System.Runtime.Serialization;
	using TrackableEntities;
	using TrackableEntities.Client;

	[DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
	[Serializable()]
	[Newtonsoft.Json.JsonObject(IsReference = true)]
	public class WeatherStationUser : ModelBase<WeatherStationUser>, IEquatable<WeatherStationUser>, ITrackable, IValidatedModel
	{
        private int _Id;
        private int _WeatherStationId;
        private int _UserId;
        private int _Authority;
        private double _Value;
        private WeatherStation _WeatherStation;

        [Newtonsoft.Json.JsonProperty]
        [DataMember]
        private Guid _entityIdentity;

		public WeatherStationUser()
		{
			// Registers the parent and its tracker by name in the base ParentProperties list.
			ParentProperties.Add("WeatherStation");
			ParentProperties.Add("WeatherStationChangeTracker");
		}

		public int GetId()
		{
			return Id;
		}			

		/// <summary>
		/// Id
		/// </summary>
		[DataMember]
		public int Id
		{
			get => _Id;
			set
			{
				if (Equals(value, _Id)) return;
				_Id = value;
				NotifyPropertyChanged();
			}
		}

		/// <summary>
		/// WeatherStationId
		/// </summary>
		[DataMember]
		public int WeatherStationId
		{
			get => _WeatherStationId;
			set
			{
				if (Equals(value, _WeatherStationId)) return;
				_WeatherStationId = value;
				NotifyPropertyChanged();
			}
		}

		/// <summary>
		/// UserId
		/// </summary>
		[DataMember]
		public int UserId
		{
			get => _UserId;
			set
			{
				// UserId is a plain key with no navigation property, so nothing else is updated
				// when it changes.
				if (Equals(value, _UserId)) return;
				_UserId = value;
				NotifyPropertyChanged();
			}
		}

		/// <summary>
		/// Authority
		/// </summary>
		[DataMember]
		public int Authority
		{
			get => _Authority;
			set
			{
				// Authority is an unchecked int; any value is stored.
				if (Equals(value, _Authority)) return;
				_Authority = value;
				NotifyPropertyChanged();
			}
		}

		/// <summary>
		/// Value
		/// </summary>
		[DataMember]
		public double Value
		{
			get => _Value;
			set
			{
				// Reassigning NaN over NaN counts as unchanged.
				if (Equals(value, _Value)) return;
				_Value = value;
				NotifyPropertyChanged();
			}
		}

		/// <summary>
		/// WeatherStation
		/// </summary>
		[DataMember]
		public WeatherStation WeatherStation
		{
			get => _WeatherStation;
			set
			{
				if (Equals(value, _WeatherStation)) return;
				_WeatherStation = value;
				WeatherStationChangeTracker = _WeatherStation == null ? null : 
					new ChangeTrackingCollection<WeatherStation> { _WeatherStation };
				NotifyPropertyChanged();

				// Update id
				if (_WeatherStation != null)
				{
					WeatherStationId = _WeatherStation.Id;
				}
                else
				{
					// e.g. a station with Id 3 gives WeatherStationId 3; assigning null afterwards
					// resets it to 0.
					WeatherStationId = default(int);
				}
			}
        }
		private ChangeTrackingCollection<WeatherStation> WeatherStationChangeTracker { get; set; }

        [Newtonsoft.Json.JsonProperty]
        [DataMember]
        private Guid EntityIdentifier { get; set; }
        bool IEquatable<WeatherStationUser>.Equals(WeatherStationUser other)
        {
            // EntityIdentifier decides equality when it differs from default(Guid); otherwise the
            // inherited Equals does.
            return EntityIdentifier != default(Guid) ?
                EntityIdentifier == other.EntityIdentifier : Equals(other);
        }
	}
}
