/*
 * Client-side trackable record of a weather station value keyed by month and week rather than a
 * date, serializable via DataContract and Json.NET with references preserved. Setters skip
 * unchanged values and raise a change notification otherwise. The WeatherStation setter keeps
 * WeatherStationId synchronised with the assigned station and wraps the station in a fresh
 * single-item ChangeTrackingCollection.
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
	public class WeatherStationProposalET : ModelBase<WeatherStationProposalET>, IEquatable<WeatherStationProposalET>, ITrackable, IValidatedModel
	{
        private int _Id;
        private int _WeatherStationId;
        private byte _Month;
        private byte _Week;
        private double _Value;
        private WeatherStation _WeatherStation;

        [Newtonsoft.Json.JsonProperty]
        [DataMember]
        private Guid _entityIdentity;

		public WeatherStationProposalET()
		{
			// Names the parent and its tracker in the base ParentProperties list.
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
		/// Month
		/// </summary>
		[DataMember]
		public byte Month
		{
			get => _Month;
			set
			{
				// Month is only bounded by the byte type, 0 to 255; no further range is enforced
				// here.
				if (Equals(value, _Month)) return;
				_Month = value;
				NotifyPropertyChanged();
			}
		}

		/// <summary>
		/// Week
		/// </summary>
		[DataMember]
		public byte Week
		{
			get => _Week;
			set
			{
				// Week has the same byte range and is independent of Month; the code ties them by
				// no rule.
				if (Equals(value, _Week)) return;
				_Week = value;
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
				// Reassigning NaN over NaN is treated as unchanged by boxed double equality.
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
					// Copies the key once; for a station with Id 5 WeatherStationId becomes 5, and
					// a null station later sets it to 0.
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
        bool IEquatable<WeatherStationProposalET>.Equals(WeatherStationProposalET other)
        {
            // Identity comparison by EntityIdentifier unless it equals default(Guid), in which
            // case the inherited Equals decides.
            return EntityIdentifier != default(Guid) ?
                EntityIdentifier == other.EntityIdentifier : Equals(other);
        }
	}
}
