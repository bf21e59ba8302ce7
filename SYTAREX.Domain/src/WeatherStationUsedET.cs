/*
 * Client-side trackable record of a double Value for one weather station on one date, serializable
 * via DataContract and Json.NET with references preserved. Setters store and notify only on a real
 * change. The WeatherStation setter replaces the one-item tracking collection around the station
 * and copies the station's Id into WeatherStationId, or 0 when null; setting WeatherStationId
 * alone leaves the reference unchanged.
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
	public class WeatherStationUsedET : ModelBase<WeatherStationUsedET>, IEquatable<WeatherStationUsedET>, ITrackable, IValidatedModel
	{
        private int _Id;
        private int _WeatherStationId;
        private DateTime _Date;
        private double _Value;
        private WeatherStation _WeatherStation;

        [Newtonsoft.Json.JsonProperty]
        [DataMember]
        private Guid _entityIdentity;

		public WeatherStationUsedET()
		{
			// Adds the parent and tracker names to the base class's ParentProperties list.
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
		/// Date
		/// </summary>
		[DataMember]
		public DateTime Date
		{
			get => _Date;
			set
			{
				// DateTime equality ignores Kind, so the same ticks with a different Kind raise no
				// notification.
				if (Equals(value, _Date)) return;
				_Date = value;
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
				// A new collection is built for each new station and dropped on null.
				WeatherStationChangeTracker = _WeatherStation == null ? null : 
					new ChangeTrackingCollection<WeatherStation> { _WeatherStation };
				NotifyPropertyChanged();

				// Update id
				if (_WeatherStation != null)
				{
					// The Id is read at assignment time only; later changes to the station's Id
					// are not copied.
					WeatherStationId = _WeatherStation.Id;
				}
                else
				{
					WeatherStationId = default(int);
				}
			}
        }
		private ChangeTrackingCollection<WeatherStation> WeatherStationChangeTracker { get; set; }

        [Newtonsoft.Json.JsonProperty]
        [DataMember]
        private Guid EntityIdentifier { get; set; }
        bool IEquatable<WeatherStationUsedET>.Equals(WeatherStationUsedET other)
        {
            // Compares EntityIdentifier values unless this one equals default(Guid); then the
            // inherited Equals is used.
            return EntityIdentifier != default(Guid) ?
                EntityIdentifier == other.EntityIdentifier : Equals(other);
        }
	}
}
