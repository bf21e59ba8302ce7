/*
 * Client-side trackable record of a weather station's ET and PP values for one date, serializable
 * through DataContract and Json.NET with object references kept. Scalar setters store and notify
 * only when the value changes, and the WeatherStation setter keeps WeatherStationId in step with
 * the assigned parent and wraps that parent in a one-item ChangeTrackingCollection.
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
	public class WeatherStationET : ModelBase<WeatherStationET>, IEquatable<WeatherStationET>, ITrackable, IValidatedModel
	{
        private int _Id;
        private int _WeatherStationId;
        private DateTime _Date;
        private double _ET;
        private double _PP;
        private WeatherStation _WeatherStation;

        [Newtonsoft.Json.JsonProperty]
        [DataMember]
        private Guid _entityIdentity;

		public WeatherStationET()
		{
			// Names the parent and its tracker in the base class's ParentProperties list.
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
				// DateTime equality compares ticks only, so assigning the same instant with a
				// different Kind is treated as no change.
				if (Equals(value, _Date)) return;
				_Date = value;
				NotifyPropertyChanged();
			}
		}

		/// <summary>
		/// ET
		/// </summary>
		[DataMember]
		public double ET
		{
			get => _ET;
			set
			{
				// Boxed double equality treats NaN as equal to NaN, so assigning NaN over NaN
				// raises no notification.
				if (Equals(value, _ET)) return;
				_ET = value;
				NotifyPropertyChanged();
			}
		}

		/// <summary>
		/// PP
		/// </summary>
		[DataMember]
		public double PP
		{
			get => _PP;
			set
			{
				if (Equals(value, _PP)) return;
				_PP = value;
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
					// The key is copied once at assignment; a later change to the station's Id
					// does not flow into WeatherStationId.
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
        bool IEquatable<WeatherStationET>.Equals(WeatherStationET other)
        {
            // Uses EntityIdentifier when it differs from default(Guid), else the inherited Equals.
            return EntityIdentifier != default(Guid) ?
                EntityIdentifier == other.EntityIdentifier : Equals(other);
        }
	}
}
