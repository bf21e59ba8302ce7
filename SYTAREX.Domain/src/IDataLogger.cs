/*
 * Describes a data logger's recording settings as a change-trackable entity: nullable options for
 * logging or bursting on time, value or setpoint changes, plus four setpoints, each with a value,
 * a hysteresis and an enable flag.
 */
using System;
using System.ComponentModel;
using TrackableEntities;

namespace SYTAREX.Domain
{
	/// <summary>
	/// Data logger is "Memory" o devices to save data 
	/// </summary>
	public interface IDataLogger : ITrackable
	{
		/// <summary>
		/// Declared directly here, because the interface does not inherit INotifyPropertyChanged.
		/// </summary>
		event PropertyChangedEventHandler PropertyChanged;

		int? TimeChange { get; set; }
		double? ValueChange { get; set; }
		bool? BurstOnTimeChange { get; set; }
		bool? BurstOnValueChange { get; set; }
		bool? BurstOnSetpointChange { get; set; }
		bool? LogOnTimeChange { get; set; }
		bool? LogOnValueChange { get; set; }
		bool? LogOnSetpointChange { get; set; }
		double? SP1Value { get; set; }
		double? SP1Hysteresis { get; set; }
		double? SP2Value { get; set; }
		double? SP2Hysteresis { get; set; }
		double? SP3Value { get; set; }
		double? SP3Hysteresis { get; set; }
		double? SP4Value { get; set; }
		double? SP4Hysteresis { get; set; }
		bool? EnableSP1 { get; set; }
		bool? EnableSP2 { get; set; }
		bool? EnableSP3 { get; set; }
		bool? EnableSP4 { get; set; }
		/// <summary>
		/// Unlike the nullable settings above, these two are non-nullable ints and always hold a
		/// value.
		/// </summary>
		int InternalNum { get; set; }
		int FieldUnitId { get; set; }
	}
}
