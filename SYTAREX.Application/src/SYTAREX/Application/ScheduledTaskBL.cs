/*
 * Holds the status flags, schedule settings and per-action parameters of scheduled tasks, all kept
 * on ScheduledTask entities as a ushort bitmask or JSON strings. The Status bitmask is read by
 * GetStatusText, HasFailure and HasInvalidTask, and written by the SetNotValid family, which
 * disables a task and ORs in a reason bit. ScheduleDetails keeps weekday and day-of-month choices
 * as bitmasks and round-trips through GetSchedule and SetSchedule. Each action class serializes
 * itself through XmlHelper and rebuilds from a string, creating a default instance when
 * deserialization yields null.
 */
using System;
using System.Collections.Generic;
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Resources;
using System.Runtime.Serialization;

namespace SYTAREX.Application
{
	public class ScheduledTaskBL
	{
		/// <summary>
		/// Values are distinct powers of two, so several can be ORed into the entity's ushort
		/// Status; for example Disabled with InvalidTask gives 2 | 8 = 10.
		/// </summary>
		public enum Statuses
		{
			OK = 1,
			Disabled = 2,
			Failure = 4,
			InvalidTask = 8,
			FailureInvalidSchedule = 16,
			InvalidUser = 32,
			NotAuthorized = 64,
		} 
		public enum Columns
		{
			None = 0,				 
			Name = 1,
			Description=2,		
			Created = 3,		
			NextRunTime = 4,
			LastRunTime = 5,
			Active = 6,			 
			User = 7,
			Status = 8
		}
		public enum FilterId
		{
			Enabled = 1,
			Disabled = 2,
			Failure = 3,
			InvalidTask = 4,
			OK = 9
		}
			 
		public static List<string> RealtimeDatabaseProperties = new List<string>() { 
			"Created", "NextRunTime", "LastRunTime", "Enabled", "Status" 
		};
		public static string[] RuntimeProperties = new string[] { 
			"Created", "NextRunTime", "LastRunTime", "Enabled", "Status"
		};

		public static List<string> ItemRealtimeDatabaseProperties = new List<string>() { 
			"Created", "NextRunTime", "LastRunTime", "Enabled", "Status"
		};
		public static string[] ItemRuntimeProperties = new string[] { 
			"Created", "NextRunTime", "LastRunTime", "Enabled", "Status"
		}; 		
 
		public enum ScheduleTypes
		{
			None = 0, Once = 1, Daily = 2, Weekly = 3, Monthly = 4
		}
		[DataContract]
		public class ScheduleDetails
		{
			/// <summary>
			/// With these defaults no weekday or day-of-month bit is set, StartTime is the current
			/// UTC time, and both RunAt values are 0, which is the start of the day.
			/// </summary>
			public ScheduleDetails()
			{
				ScheduleType = ScheduleTypes.None;	
				StartTime = DateTime.UtcNow;
				DOM = 0;
				DOW = 0;
				LastDayOfMonth = false;
			}

			[DataMember]
			public ScheduleTypes ScheduleType { get; set; }
			[DataMember]
			public DateTime StartTime { get; set; }
			[DataMember]
			public int DOW{ get; set; } // bitflag corresponding to the weekdays: 0=sunday
			[DataMember]
			public uint DOM { get; set; } //bitflag corresponding to the day of the month
			[DataMember]
			public bool LastDayOfMonth { get; set; }
			[DataMember]
			public int RunAtMonthly { get; set; } //minutes from the day start
			[DataMember]
			public int RunAtDaily { get; set; } //minutes from the day start

			/// <summary>
			/// Clearing first makes the result depend only on these seven arguments; Monday and
			/// Friday true gives 2 | 32 = 34.
			/// </summary>
			public void SetDOW(bool sunday, bool monday, bool tuesday, bool wednesday, bool thursday, bool friday, bool saturday)
			{
				this.DOW = 0;  // clear
				if (sunday) SetDOW(DayOfWeek.Sunday);
				if (monday) SetDOW(DayOfWeek.Monday);
				if (tuesday) SetDOW(DayOfWeek.Tuesday);
				if (wednesday) SetDOW(DayOfWeek.Wednesday);
				if (thursday) SetDOW(DayOfWeek.Thursday);
				if (friday) SetDOW(DayOfWeek.Friday);
				if (saturday) SetDOW(DayOfWeek.Saturday);
			}
			public bool IsOnDOW(DayOfWeek dow)
			{
				// Wednesday is DayOfWeek 3, so this tests the mask 1 << 3 = 8.
				if ((this.DOW & (1 << (int)dow)) != 0) return true; // on set
				return false;
			}
			public void SetDOW(DayOfWeek dow)
			{
				this.DOW |= (1 << (int)dow);
			}
			public void ResetDOW(DayOfWeek dow)
			{
				// The complemented mask clears only this day's bit and keeps every other weekday.
				this.DOW &= ~(1 << (int)dow);
			}
			public void ClearDOW()
			{
				this.DOW = 0;
			}
			public bool IsOnDOM(byte dom)
			{
				// DOM is uint and the shifted mask is int, so both widen to long before the AND;
				// for index 31 only bit 31 survives the test.
				if ((this.DOM & (1 << (int)dom)) != 0) return true; // on set
				return false;
			}
			public void SetDOM(byte dom)
			{
				// Index 31 makes 1 << 31 negative as an int; the unchecked cast turns it into bit
				// 31 of the uint.
				this.DOM |= (uint) (1 << (int)dom);
			}
			public void ResetDOM(byte dom)
			{
				this.DOM &= ~(uint)(1 << (int)dom);
			}
			public void ClearDOM()
			{
				this.DOM = 0;
			}
		}
		public enum ActionTypes
		{
			DigitalOutput_Open = 1, DigitalOutput_Close=2, DigitalOutput_ChangeEfficiency=3,
			FieldUnit_ClearAllAlarms=11,
			CropType_ChangeUserFactor=21,
			IrrigationProgram_Irrigate =31,  IrrigationProgram_ChangeControlType=32,
			IrrigationGroup_Irrigate=41, IrrigationGroup_Resume=42, IrrigationGroup_Suspend=43,
			OperationalDomain_Stop=51, OperationalDomain_Resume=52, OperationalDomain_ChangeUserFactor=53, 
			MainLine_Stop=61, MainLine_Run=62, DomainClearAlarm=71,
			FertPump_Stop = 81, FertPump_Resume = 82,
			BackupProject = 301, CleanProject = 302
		}
		[DataContract]
		public class DigitalOutputAction
		{
			[DataMember]
			public int OpenForDuration { get; set; }
			[DataMember]
			public bool OpenFor { get; set; }
			[DataMember]
			public double Efficiency { get; set; }

			public string GetSerialized()
			{
				return XmlHelper.SerializeToJson(this);
			}
			/// <summary>
			/// When deserialization yields null, a new action is built, and OpenForDuration takes
			/// the project's DefaultTimeForManualOpen if a project exists, else stays 0.
			/// </summary>
			public static DigitalOutputAction GetAction(string actionStr)
			{
				DigitalOutputAction action = XmlHelper.DeserializeFromJson<DigitalOutputAction>(actionStr);
				if (action == null)
				{  // create a new action
					action = new DigitalOutputAction();
					Project p = ProjectBL.GetProject();
					if (p != null) action.OpenForDuration = p.DefaultTimeForManualOpen;
				}
				return action;
			}
		}
		[DataContract]
		public class MainLineAction
		{
			/// <summary>
			/// Declares no data members, so the serialized form carries no action parameters.
			/// </summary>
			public string GetSerialized()
			{
				return XmlHelper.SerializeToJson(this);
			}
			public static MainLineAction GetAction(string actionStr)
			{
				MainLineAction action = XmlHelper.DeserializeFromJson<MainLineAction>(actionStr);
				if (action == null)
				{  // create a new action
					action = new MainLineAction();
				}
				return action;
			}
		}
		[DataContract]
		public class IrrigationGroupAction
		{
			public string GetSerialized()
			{
				return XmlHelper.SerializeToJson(this);
			}
			public static IrrigationGroupAction GetAction(string actionStr)
			{
				IrrigationGroupAction action = XmlHelper.DeserializeFromJson<IrrigationGroupAction>(actionStr);
				if (action == null)
				{  // create a new action
					action = new IrrigationGroupAction();
				}
				return action;
			}
		}
		[DataContract]
		public class IrrigationProgramAction
		{
			[DataMember]
			public int ControlType { get; set; }  // pointer to the enum ConstraintsSetControlType

			public string GetSerialized()
			{
				return XmlHelper.SerializeToJson(this);
			}
			public static IrrigationProgramAction GetAction(string actionStr)
			{
				IrrigationProgramAction action = XmlHelper.DeserializeFromJson<IrrigationProgramAction>(actionStr);
				if (action == null)
				{  // create a new action
					action = new IrrigationProgramAction();
				}
				return action;
			}
		}

		[DataContract]
		public class OpDomainAction
		{
			[DataMember]
			public int Factor { get; set; }  // 1..100 

			public string GetSerialized()
			{
				return XmlHelper.SerializeToJson(this);
			}
			public static OpDomainAction GetAction(string actionStr)
			{
				OpDomainAction action = XmlHelper.DeserializeFromJson<OpDomainAction>(actionStr);
				if (action == null)
				{  // create a new action
					action = new OpDomainAction();
				}
				return action;
			}
		}
		[DataContract]
		public class FertPumpAction
		{
			public string GetSerialized()
			{
				return XmlHelper.SerializeToJson(this);
			}
			public static FertPumpAction GetAction(string actionStr)
			{
				FertPumpAction action = XmlHelper.DeserializeFromJson<FertPumpAction>(actionStr);
				if (action == null)
				{  // create a new action
					action = new FertPumpAction();
				}
				return action;
			}
		}
		[DataContract]
		public class CropTypeAction
		{
			[DataMember]
			public int Factor { get; set; }

			public string GetSerialized()
			{
				return XmlHelper.SerializeToJson(this);
			}
			public static CropTypeAction GetAction(string actionStr)
			{
				CropTypeAction action = XmlHelper.DeserializeFromJson<CropTypeAction>(actionStr);
				if (action == null)
				{  // create a new action
					action = new CropTypeAction();
				}
				return action;
			}
		}
		[DataContract]
		public class BackupAction
		{
			[DataMember]
			public string Folder { get; set; }

			public string GetSerialized()
			{
				return XmlHelper.SerializeToJson(this);
			}

			public static BackupAction GetAction(string actionStr)
			{
				BackupAction action = XmlHelper.DeserializeFromJson<BackupAction>(actionStr);
				if (action == null)
				{  // create a new action
					action = new BackupAction();
				}
				return action;
			}
		}
		
		/// <summary>
		/// Each Days value is paired with a Do flag; a default instance has every flag false and
		/// every count 0.
		/// </summary>
		[DataContract]
		public class ProjectMaintenanceAction
		{
			[DataMember]
			public int DaysToKeepEventLogs { get; set; }
			[DataMember]
			public bool DoKeepEventLogs { get; set; }
			[DataMember]
			public int DaysToKeepSensorsHistory { get; set; }
			[DataMember]
			public bool DoKeepSensorsHistory { get; set; }
			[DataMember]
			public int DaysToPackSensorsHistory { get; set; }
			[DataMember]
			public bool DoPackSensorsHistory { get; set; }
			[DataMember]
			public int DaysToPackAccumulationsHistory { get; set; }
			[DataMember]
			public bool DoPackAccumulationsHistory { get; set; }

			public string GetSerialized()
			{
				return XmlHelper.SerializeToJson(this);
			}
			public static ProjectMaintenanceAction GetAction(string actionStr)
			{
				ProjectMaintenanceAction action = XmlHelper.DeserializeFromJson<ProjectMaintenanceAction>(actionStr);
				if (action == null)
				{  // create a new action
					action = new ProjectMaintenanceAction();
				}
				return action;
			}
		}

		/// <summary>
		/// Reasons are appended in a fixed order, each prefixed with a space, so the result keeps a
		/// leading space. InvalidUser and NotAuthorized share one authorization text, added once
		/// even when both are set. The OK and Disabled bits add no text; when no reason is found,
		/// Enabled chooses between the not-active text and the OK text. Example: Status 42 (2 | 8 |
		/// 32) yields the invalid-task text followed by the authorization text.
		/// </summary>
		public static string GetStatusText(ScheduledTask st)
		{
			if (st == null) return string.Empty;
			string s = string.Empty;
			if ((st.Status & (ushort) Statuses.InvalidTask) != 0) s += " " + IccDictionary.ScheduledTaskStatus_InvalidTask;
			if ((st.Status & (ushort) Statuses.FailureInvalidSchedule) != 0) s += " " + IccDictionary.ScheduledTaskStatus_FailureInvalidSchedule;
			if ((st.Status & (ushort) Statuses.Failure) != 0) s += " " + IccDictionary.ScheduledTaskStatus_Failure;
			if ((st.Status & (ushort)Statuses.InvalidUser) != 0 || (st.Status & (ushort)Statuses.NotAuthorized) != 0) s += " " + SytarexDictionary.TabAuthorization;
			 
			if (string.IsNullOrEmpty(s))
			{
				if (!st.Enabled) return IccDictionary.NetProtectStatus_NotActive;
				return SytarexDictionary.StatusOK;
			}
			return s;
		}
		/// <summary>
		/// Checks the five reason bits, Failure, FailureInvalidSchedule, InvalidTask, InvalidUser
		/// and NotAuthorized (4 | 8 | 16 | 32 | 64 = 124); a task whose Status is only Disabled, 2,
		/// returns false.
		/// </summary>
		public static bool HasFailure(ScheduledTask e)
		{
				if (e == null) return false;
				if ((e.Status & (ushort)Statuses.Failure) != 0 || 
					(e.Status & (ushort)Statuses.FailureInvalidSchedule) != 0 ||
					(e.Status &(ushort) Statuses.InvalidTask) != 0 ||
					(e.Status & (ushort)Statuses.InvalidUser) != 0 ||
					(e.Status & (ushort)Statuses.NotAuthorized) != 0)
					return true;
				return false;
		}
		public static bool HasInvalidTask(ScheduledTask e)
		{
			if (e == null) return false;
			if ((e.Status & (ushort)Statuses.InvalidTask) != 0) return true;
			return false;
		}

		/// <summary>
		/// Changes made to the returned object reach the entity only after SetSchedule serializes
		/// it back into Schedule.
		/// </summary>
		public static ScheduleDetails GetSchedule(ScheduledTask entity)
		{
			return XmlHelper.DeserializeFromJson<ScheduleDetails>(entity.Schedule);
		}
		public static void SetSchedule(ScheduledTask entity, ScheduleDetails schedule)
		{
			entity.Schedule = XmlHelper.SerializeToJson(schedule);
		}

		#region Invalid Tasks
		/// <summary>
		/// Uses |= so earlier bits, including OK, stay set; callers then OR in their own reason
		/// bit. LastRunTime is stamped with the current UTC time and NextRunTime is cleared.
		/// </summary>
		private static void SetNotValid(ScheduledTask scheduledTask)
		{
			scheduledTask.Enabled = false;
			scheduledTask.LastRunTime = DateTime.UtcNow;
			scheduledTask.NextRunTime = null;
			scheduledTask.Status |= (ushort)Statuses.Disabled;
		}
		/// <summary>
		/// Starting from Status 1 this leaves 1 | 2 | 64 = 67, which GetStatusText shows as the
		/// authorization text.
		/// </summary>
		public static void SetNotAuthorized(ScheduledTask scheduledTask)
		{
			SetNotValid(scheduledTask);
			scheduledTask.Status |= (ushort) Statuses.NotAuthorized;
		}
		/// <summary>
		/// The InvalidTask bit set here is the one HasInvalidTask tests.
		/// </summary>
		public static void SetNotValidAction(ScheduledTask scheduledTask)
		{
			SetNotValid(scheduledTask);
			scheduledTask.Status |= (ushort)Statuses.InvalidTask;
		}
		/// <summary>
		/// InvalidUser shares the authorization text with NotAuthorized in GetStatusText, so the
		/// two reasons cannot be told apart there.
		/// </summary>
		public static void SetUserNotFound(ScheduledTask scheduledTask)
		{
			SetNotValid(scheduledTask);
			scheduledTask.Status |= (ushort)Statuses.InvalidUser;
		}
		/// <summary>
		/// FailureInvalidSchedule counts as a failure in HasFailure even though the task is also
		/// marked Disabled.
		/// </summary>
		public static void SetInvalidSchedule(ScheduledTask scheduledTask)
		{
			SetNotValid(scheduledTask);
			scheduledTask.Status |= (ushort)Statuses.FailureInvalidSchedule;
		}
		#endregion
	}
}
