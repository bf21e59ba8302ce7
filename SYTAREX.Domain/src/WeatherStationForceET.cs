/*
 * Client-side trackable record holding one double Value per weather station and date, serializable
 * through DataContract and Json.NET with references preserved. Each setter returns early on an
 * equal value, so only real changes raise a notification. Assigning WeatherStation replaces its
 * one-item tracking collection and sets WeatherStationId to the station's Id, or to 0 when the
 * station is null.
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
	public class WeatherStationForceET : ModelBase<WeatherStationForceET>, IEquatable<WeatherStationForceET>, ITrackable, IValidatedModel
	{
        private int _Id;
        private int _WeatherStationId;
        private DateTime _Date;
        private double _Value;
        private WeatherStation _WeatherStation;

        [Newtonsoft.Json.JsonProperty]
        [DataMember]
        private Guid _entityIdentity;

		public WeatherStationForceET()
		{
			// Registers the parent and its tracker by name in ParentProperties from the base
			// class.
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
				// Setting the key directly does not change or clear the WeatherStation reference.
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
				// NaN compares equal to NaN here, so reassigning it is a no-op.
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
				// The tracker is rebuilt before the notification for WeatherStation is raised.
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
					// e.g. station Id 12 sets WeatherStationId to 12; assigning null afterwards
					// sets it to 0.
					WeatherStationId = default(int);
				}
			}
        }
		private ChangeTrackingCollection<WeatherStation> WeatherStationChangeTracker { get; set; }

        [Newtonsoft.Json.JsonProperty]
        [DataMember]
        private Guid EntityIdentifier { get; set; }
        bool IEquatable<WeatherStationForceET>.Equals(WeatherStationForceET other)
        {
            // Falls back to the inherited Equals when EntityIdentifier equals default(Guid).
            return EntityIdentifier != default(Guid) ?
                EntityIdentifier == other.EntityIdentifier : Equals(other);
        }
	}
}
