/*
 * Copies, aggregates and tests SubSystemSummary status counters. Copy overwrites a target summary
 * with a source's counters, accumulated totals and alarm-level flags. Update folds a list of
 * summaries into one accumulator: it adds the numeric counters and ORs the flags. HasOpenValve,
 * HasCommFail and HasHWFail each read a single summary, often one built by Update, and report
 * whether selected counters are positive. The two enums and the RuntimeProperties name list are
 * shared lookup data kept next to these helpers.
 */
using System.Collections.Generic;
using SYTAREX.Domain;
namespace SYTAREX.Application
{
	public class SubSystemSummaryBL
	{
		/// <summary>
		/// Overwrites each property listed below on targetSummary with the value from
		/// sourceSummary, one assignment per property. Id is not among them, so the target keeps
		/// its own identity and only its status data is replaced. There is no null check, so a null
		/// source or target throws NullReferenceException at the first assignment.
		/// </summary>
		public static void Copy(SubSystemSummary sourceSummary, SubSystemSummary targetSummary)
		{
			targetSummary.FertPumpsAlarm = sourceSummary.FertPumpsAlarm;
			targetSummary.FertPumpsStopped = sourceSummary.FertPumpsStopped;
			targetSummary.FertPumpsPaused = sourceSummary.FertPumpsPaused;
			targetSummary.FertPumpsInUse = sourceSummary.FertPumpsInUse;
			targetSummary.FertPumpsManualOpen = sourceSummary.FertPumpsManualOpen;
			targetSummary.FertPumpsProgramOpen = sourceSummary.FertPumpsProgramOpen;
			targetSummary.FertPumpsTotal = sourceSummary.FertPumpsTotal;
			targetSummary.FieldUnitsCommFailure = sourceSummary.FieldUnitsCommFailure;
			targetSummary.FieldUnitsHWFailure = sourceSummary.FieldUnitsHWFailure;
			targetSummary.FiltersFlushing = sourceSummary.FiltersFlushing;
			targetSummary.FiltersManualOpen = sourceSummary.FiltersManualOpen;
			targetSummary.FiltersProgramOpen = sourceSummary.FiltersProgramOpen;
			targetSummary.FiltersTotal = sourceSummary.FiltersTotal;
			targetSummary.MainLinesAlarm = sourceSummary.MainLinesAlarm;
			targetSummary.MainLinesFailure = sourceSummary.MainLinesFailure;
			targetSummary.MainLinesManualOpen = sourceSummary.MainLinesManualOpen;
			targetSummary.MainLinesProgramOpen = sourceSummary.MainLinesProgramOpen;
			targetSummary.MainLinesRun = sourceSummary.MainLinesRun;
			targetSummary.MainLinesHWFailure = sourceSummary.MainLinesHWFailure;
			targetSummary.MainLinesCommFailure = sourceSummary.MainLinesCommFailure;
			targetSummary.MainLinesTotal = sourceSummary.MainLinesTotal;
			targetSummary.ProgramsAlarm = sourceSummary.ProgramsAlarm;
			targetSummary.ProgramsInProgram = sourceSummary.ProgramsInProgram;
			targetSummary.ProgramsNotActive = sourceSummary.ProgramsNotActive;
			targetSummary.ProgramsStop = sourceSummary.ProgramsStop;
			targetSummary.ProgramsTotal = sourceSummary.ProgramsTotal;
			targetSummary.ProgramsUnitDisabled = sourceSummary.ProgramsUnitDisabled;
			targetSummary.ProgramsWaiting = sourceSummary.ProgramsWaiting;
			targetSummary.ProgramsWaitToRelease = sourceSummary.ProgramsWaitToRelease;
			targetSummary.ProgramsWatering = sourceSummary.ProgramsWatering;
			targetSummary.ProgramsHasRemaining = sourceSummary.ProgramsHasRemaining;
			targetSummary.RemoteUnitsCommFailure = sourceSummary.RemoteUnitsCommFailure;
			targetSummary.RemoteUnitsHWFailure = sourceSummary.RemoteUnitsHWFailure;
			targetSummary.ValvesCommFailure = sourceSummary.ValvesCommFailure;
			targetSummary.ValvesHWFailure = sourceSummary.ValvesHWFailure;
			targetSummary.ValvesManualOpen = sourceSummary.ValvesManualOpen;
			targetSummary.ValvesProgramOpen = sourceSummary.ValvesProgramOpen;
			targetSummary.ValvesTotal = sourceSummary.ValvesTotal;
			targetSummary.FieldUnitEdgeTotal = sourceSummary.FieldUnitEdgeTotal;
			targetSummary.FieldUnitEdgeHWFail = sourceSummary.FieldUnitEdgeHWFail;
			targetSummary.FieldUnitEdgeCommFail = sourceSummary.FieldUnitEdgeCommFail;
			targetSummary.FieldUnitEdgeWarn = sourceSummary.FieldUnitEdgeWarn;
			targetSummary.FieldUnitAceTotal = sourceSummary.FieldUnitAceTotal;
			targetSummary.FieldUnitAceHWFail = sourceSummary.FieldUnitAceHWFail;
			targetSummary.FieldUnitAceCommFail = sourceSummary.FieldUnitAceCommFail;
			targetSummary.FieldUnitAceWarn = sourceSummary.FieldUnitAceWarn;
			targetSummary.FieldUnitMTotal = sourceSummary.FieldUnitMTotal;
			targetSummary.FieldUnitMHWFail = sourceSummary.FieldUnitMHWFail;
			targetSummary.FieldUnitMCommFail = sourceSummary.FieldUnitMCommFail;
			targetSummary.FieldUnitMWarn = sourceSummary.FieldUnitMWarn;
			targetSummary.FieldUnitXLTotal = sourceSummary.FieldUnitXLTotal;
			targetSummary.FieldUnitXLHWFail = sourceSummary.FieldUnitXLHWFail;
			targetSummary.FieldUnitXLCommFail = sourceSummary.FieldUnitXLCommFail;
			targetSummary.FieldUnitXLWarn = sourceSummary.FieldUnitXLWarn;
			targetSummary.FieldUnitXMTotal = sourceSummary.FieldUnitXMTotal;
			targetSummary.FieldUnitXMHWFail = sourceSummary.FieldUnitXMHWFail;
			targetSummary.FieldUnitXMCommFail = sourceSummary.FieldUnitXMCommFail;
			targetSummary.FieldUnitXMWarn = sourceSummary.FieldUnitXMWarn;
			targetSummary.RemoteXRTotal = sourceSummary.RemoteXRTotal;
			targetSummary.RemoteXRHWFail = sourceSummary.RemoteXRHWFail;
			targetSummary.RemoteXRCommFail = sourceSummary.RemoteXRCommFail;
			targetSummary.RemotePIUTotal = sourceSummary.RemotePIUTotal;
			targetSummary.RemotePIUHWFail = sourceSummary.RemotePIUHWFail;
			targetSummary.RemotePIUCommFail = sourceSummary.RemotePIUCommFail;
			targetSummary.RemoteMSlaveTotal = sourceSummary.RemoteMSlaveTotal;
			targetSummary.RemoteMSlaveHWFail = sourceSummary.RemoteMSlaveHWFail;
			targetSummary.RemoteMSlaveCommFail = sourceSummary.RemoteMSlaveCommFail;
			targetSummary.RemoteScorpioTotal = sourceSummary.RemoteScorpioTotal;
			targetSummary.RemoteScorpioHWFail = sourceSummary.RemoteScorpioHWFail;
			targetSummary.RemoteScorpioCommFail = sourceSummary.RemoteScorpioCommFail;
			targetSummary.SCCommTotal = sourceSummary.SCCommTotal;
			targetSummary.SCCommHWFail = sourceSummary.SCCommHWFail;
			targetSummary.SCCommCommFail = sourceSummary.SCCommCommFail;
			targetSummary.SrcDecTotal = sourceSummary.SrcDecTotal;
			targetSummary.SrcDecHWFail = sourceSummary.SrcDecHWFail;
			targetSummary.SrcDecCommFail = sourceSummary.SrcDecCommFail;
			targetSummary.SrcDecAdapterTotal = sourceSummary.SrcDecAdapterTotal;
			targetSummary.SrcDecAdapterHWFail = sourceSummary.SrcDecAdapterHWFail;
			targetSummary.SrcDecAdapterCommFail = sourceSummary.SrcDecAdapterCommFail;
			// The period accumulators (year, month, week, day, and the same four for fertilizer)
			// are copied outright rather than added, unlike in Update.
			targetSummary.AccYear = sourceSummary.AccYear;
			targetSummary.AccMonth = sourceSummary.AccMonth;
			targetSummary.AccWeek = sourceSummary.AccWeek;
			targetSummary.AccDay = sourceSummary.AccDay;
			targetSummary.AccFertYear = sourceSummary.AccFertYear;
			targetSummary.AccFertMonth = sourceSummary.AccFertMonth;
			targetSummary.AccFertWeek = sourceSummary.AccFertWeek;
			targetSummary.AccFertDay = sourceSummary.AccFertDay;
			// The alarm-level flags are assigned as-is, so a true flag on the target becomes false
			// when the source's flag is false. Update only ever sets these flags to true.
			targetSummary.MaxDayAlarmLevelReported = sourceSummary.MaxDayAlarmLevelReported;
			targetSummary.MaxWeekAlarmLevelReported = sourceSummary.MaxWeekAlarmLevelReported;
			targetSummary.MaxMonthAlarmLevelReported = sourceSummary.MaxMonthAlarmLevelReported;
			targetSummary.MaxYearAlarmLevelReported = sourceSummary.MaxYearAlarmLevelReported;
			targetSummary.MinDayAlarmLevelReported = sourceSummary.MinDayAlarmLevelReported;
			targetSummary.MinWeekAlarmLevelReported = sourceSummary.MinWeekAlarmLevelReported;
			targetSummary.MinMonthAlarmLevelReported = sourceSummary.MinMonthAlarmLevelReported;
			targetSummary.MinYearAlarmLevelReported = sourceSummary.MinYearAlarmLevelReported;
			// The meter accumulation-alarm counters are copied in the same way, for fertilizer
			// meters, meters and VMeters across day, month, week and year.
			targetSummary.MetersFertDayAccAlrm = sourceSummary.MetersFertDayAccAlrm;
			targetSummary.MetersFertMonthAccAlrm = sourceSummary.MetersFertMonthAccAlrm;
			targetSummary.MetersFertWeekAccAlrm = sourceSummary.MetersFertWeekAccAlrm;
			targetSummary.MetersFertYearAccAlrm = sourceSummary.MetersFertYearAccAlrm;
			targetSummary.MetersDayAccAlrm = sourceSummary.MetersDayAccAlrm;
			targetSummary.MetersMonthAccAlrm = sourceSummary.MetersMonthAccAlrm;
			targetSummary.MetersWeekAccAlrm = sourceSummary.MetersWeekAccAlrm;
			targetSummary.MetersYearAccAlrm = sourceSummary.MetersYearAccAlrm;
			targetSummary.VMetersDayAccAlrm = sourceSummary.VMetersDayAccAlrm;
			targetSummary.VMetersMonthAccAlrm = sourceSummary.VMetersMonthAccAlrm;
			targetSummary.VMetersWeekAccAlrm = sourceSummary.VMetersWeekAccAlrm;
			targetSummary.VMetersYearAccAlrm = sourceSummary.VMetersYearAccAlrm;
		}

		/// <summary>
		/// Adds the counters of each qualifying list entry onto sss and never resets sss first. The
		/// caller must pass an accumulator whose starting values are the intended baseline, usually
		/// zeroed, or earlier totals are counted again. Example with all = false, sss.ValvesTotal =
		/// 0 and entries with (Id 0, ValvesTotal 5), (Id 3, 2) and (Id 7, 4): the result is 2 + 4 =
		/// 6. With all = true it is 11.
		/// </summary>
		public static void Update(SubSystemSummary sss, List<SubSystemSummary> subSystemSummaryList, bool all = false)
		{
			// An empty list leaves sss untouched. A null list, or a null element reaching e.Id,
			// throws NullReferenceException.
			foreach (SubSystemSummary e in subSystemSummaryList)
			{
				// Entries whose Id is 0 are skipped unless all is true. Every other entry is
				// included whatever its Id.
				if (all || e.Id != 0)
				{
					sss.FertPumpsAlarm += e.FertPumpsAlarm;
					sss.FertPumpsStopped += e.FertPumpsStopped;
					sss.FertPumpsPaused += e.FertPumpsPaused;
					sss.FertPumpsInUse += e.FertPumpsInUse;
					sss.FertPumpsManualOpen += e.FertPumpsManualOpen;
					sss.FertPumpsProgramOpen += e.FertPumpsProgramOpen;
					sss.FertPumpsTotal += e.FertPumpsTotal;
					sss.FieldUnitsCommFailure += e.FieldUnitsCommFailure;
					sss.FieldUnitsHWFailure += e.FieldUnitsHWFailure;
					sss.FiltersFlushing += e.FiltersFlushing;
					sss.FiltersManualOpen += e.FiltersManualOpen;
					sss.FiltersProgramOpen += e.FiltersProgramOpen;
					sss.FiltersTotal += e.FiltersTotal;
					sss.MainLinesAlarm += e.MainLinesAlarm;
					sss.MainLinesFailure += e.MainLinesFailure;
					sss.MainLinesManualOpen += e.MainLinesManualOpen;
					sss.MainLinesProgramOpen += e.MainLinesProgramOpen;
					sss.MainLinesRun += e.MainLinesRun;
					sss.MainLinesHWFailure += e.MainLinesHWFailure;
					sss.MainLinesCommFailure += e.MainLinesCommFailure;
					sss.MainLinesTotal += e.MainLinesTotal;
					sss.ProgramsAlarm += e.ProgramsAlarm;
					sss.ProgramsInProgram += e.ProgramsInProgram;
					sss.ProgramsNotActive += e.ProgramsNotActive;
					sss.ProgramsStop += e.ProgramsStop;
					sss.ProgramsTotal += e.ProgramsTotal;
					sss.ProgramsUnitDisabled += e.ProgramsUnitDisabled;
					sss.ProgramsWaiting += e.ProgramsWaiting;
					sss.ProgramsWaitToRelease += e.ProgramsWaitToRelease;
					sss.ProgramsWatering += e.ProgramsWatering;
					sss.ProgramsHasRemaining += e.ProgramsHasRemaining;
					sss.RemoteUnitsCommFailure += e.RemoteUnitsCommFailure;
					sss.RemoteUnitsHWFailure += e.RemoteUnitsHWFailure;
					sss.ValvesCommFailure += e.ValvesCommFailure;
					sss.ValvesHWFailure += e.ValvesHWFailure;
					sss.ValvesManualOpen += e.ValvesManualOpen;
					sss.ValvesProgramOpen += e.ValvesProgramOpen;
					sss.ValvesTotal += e.ValvesTotal;
					sss.FieldUnitEdgeTotal += e.FieldUnitEdgeTotal;
					sss.FieldUnitEdgeHWFail += e.FieldUnitEdgeHWFail;
					sss.FieldUnitEdgeCommFail += e.FieldUnitEdgeCommFail;
					sss.FieldUnitEdgeWarn += e.FieldUnitEdgeWarn;
					sss.FieldUnitAceTotal += e.FieldUnitAceTotal;
					sss.FieldUnitAceHWFail += e.FieldUnitAceHWFail;
					sss.FieldUnitAceCommFail += e.FieldUnitAceCommFail;
					sss.FieldUnitAceWarn += e.FieldUnitAceWarn;
					sss.FieldUnitXLTotal += e.FieldUnitXLTotal;
					sss.FieldUnitXLHWFail += e.FieldUnitXLHWFail;
					sss.FieldUnitXLCommFail += e.FieldUnitXLCommFail;
					sss.FieldUnitXLWarn += e.FieldUnitXLWarn;
					sss.FieldUnitMTotal += e.FieldUnitMTotal;
					sss.FieldUnitMHWFail += e.FieldUnitMHWFail;
					sss.FieldUnitMCommFail += e.FieldUnitMCommFail;
					sss.FieldUnitMWarn += e.FieldUnitMWarn;
					sss.FieldUnitXMTotal += e.FieldUnitXMTotal;
					sss.FieldUnitXMHWFail += e.FieldUnitXMHWFail;
					sss.FieldUnitXMCommFail += e.FieldUnitXMCommFail;
					sss.FieldUnitXMWarn += e.FieldUnitXMWarn;
					sss.RemoteXRTotal += e.RemoteXRTotal;
					sss.RemoteXRHWFail += e.RemoteXRHWFail;
					sss.RemoteXRCommFail += e.RemoteXRCommFail;
					sss.RemoteMSlaveTotal += e.RemoteMSlaveTotal;
					sss.RemoteMSlaveHWFail += e.RemoteMSlaveHWFail;
					sss.RemoteMSlaveCommFail += e.RemoteMSlaveCommFail;
					sss.RemotePIUTotal += e.RemotePIUTotal;
					sss.RemotePIUHWFail += e.RemotePIUHWFail;
					sss.RemotePIUCommFail += e.RemotePIUCommFail;
					sss.RemoteScorpioTotal += e.RemoteScorpioTotal;
					sss.RemoteScorpioHWFail += e.RemoteScorpioHWFail;
					sss.RemoteScorpioCommFail += e.RemoteScorpioCommFail;
					sss.SCCommTotal += e.SCCommTotal;
					sss.SCCommHWFail += e.SCCommHWFail;
					sss.SCCommCommFail += e.SCCommCommFail;
					sss.SrcDecTotal += e.SrcDecTotal;
					sss.SrcDecHWFail += e.SrcDecHWFail;
					sss.SrcDecCommFail += e.SrcDecCommFail;
					sss.SrcDecAdapterTotal += e.SrcDecAdapterTotal;
					sss.SrcDecAdapterHWFail += e.SrcDecAdapterHWFail;
					sss.SrcDecAdapterCommFail += e.SrcDecAdapterCommFail;
					// The period totals are summed across entries, so the result is the combined
					// day, week, month and year accumulation of every included subsystem.
					sss.AccYear += e.AccYear;
					sss.AccMonth += e.AccMonth;
					sss.AccWeek += e.AccWeek;
					sss.AccDay += e.AccDay;
					sss.AccFertYear += e.AccFertYear;
					sss.AccFertMonth += e.AccFertMonth;
					sss.AccFertWeek += e.AccFertWeek;
					sss.AccFertDay += e.AccFertDay;
					// The meter accumulation-alarm counters are added like the other counters, not
					// combined as flags.
					sss.MetersFertYearAccAlrm += e.MetersFertYearAccAlrm;
					sss.MetersFertDayAccAlrm += e.MetersFertDayAccAlrm;
					sss.MetersFertMonthAccAlrm += e.MetersFertMonthAccAlrm;
					sss.MetersFertWeekAccAlrm += e.MetersFertWeekAccAlrm;
					sss.MetersDayAccAlrm += e.MetersDayAccAlrm;
					sss.MetersMonthAccAlrm += e.MetersMonthAccAlrm;
					sss.MetersWeekAccAlrm += e.MetersWeekAccAlrm;
					sss.MetersYearAccAlrm += e.MetersYearAccAlrm;
					sss.VMetersDayAccAlrm += e.VMetersDayAccAlrm;
					sss.VMetersMonthAccAlrm += e.VMetersMonthAccAlrm;
					sss.VMetersWeekAccAlrm += e.VMetersWeekAccAlrm;
					sss.VMetersYearAccAlrm += e.VMetersYearAccAlrm;
					// Each alarm-level flag is combined as a logical OR. It becomes true if any
					// included entry reports it and is never cleared here, so a flag already true
					// on sss stays true even if every entry reports false.
					if (e.MaxDayAlarmLevelReported)
					{
						sss.MaxDayAlarmLevelReported = true;
					}
					if (e.MinDayAlarmLevelReported)
					{
						sss.MinDayAlarmLevelReported = true;
					}
					if (e.MaxWeekAlarmLevelReported)
					{
						sss.MaxWeekAlarmLevelReported = true;
					}
					if (e.MinWeekAlarmLevelReported)
					{
						sss.MinWeekAlarmLevelReported = true;
					}
					if (e.MaxMonthAlarmLevelReported)
					{
						sss.MaxMonthAlarmLevelReported = true;
					}
					if (e.MinMonthAlarmLevelReported)
					{
						sss.MinMonthAlarmLevelReported = true;
					}
					if (e.MaxYearAlarmLevelReported)
					{
						sss.MaxYearAlarmLevelReported = true;
					}
					if (e.MinYearAlarmLevelReported)
					{
						sss.MinYearAlarmLevelReported = true;
					}
				}
			}
		}

		/// <summary>
		/// Returns true when any of the eight open counters is greater than zero. These are manual
		/// or program open for fertilizer pumps, filters, main lines and valves. A null summary
		/// yields false. Zero and negative counts both count as not open. For example,
		/// ValvesProgramOpen = 1 with all the others 0 gives true.
		/// </summary>
		public static bool HasOpenValve(SubSystemSummary subsystem)
		{
			bool result;
			if (subsystem == null)
			{
				result = false;
			}
			else
			{
				// The condition is the negation of "any counter > 0": only when all eight are at
				// most zero does the result stay false.
				if (subsystem.FertPumpsManualOpen <= 0 && subsystem.FertPumpsProgramOpen <= 0 &&
				    subsystem.FiltersManualOpen <= 0 && subsystem.FiltersProgramOpen <= 0 &&
				    subsystem.MainLinesManualOpen <= 0 && subsystem.MainLinesProgramOpen <= 0 &&
				    subsystem.ValvesManualOpen <= 0 && subsystem.ValvesProgramOpen <= 0)
				{
					result = false;
				}
				else
				{
					result = true;
				}
			}
			return result;
		}

		/// <summary>
		/// Checks only FieldUnitsCommFailure and RemoteUnitsCommFailure. ValvesCommFailure,
		/// MainLinesCommFailure and the per-model CommFail counters are not consulted, so a summary
		/// with only those set returns false. A null summary also returns false.
		/// </summary>
		public static bool HasCommFail(SubSystemSummary subsystem)
		{
			bool result;
			if (subsystem == null)
			{
				result = false;
			}
			else if (subsystem.FieldUnitsCommFailure <= 0 && subsystem.RemoteUnitsCommFailure <= 0)
			{
				result = false;
			}
			else
			{
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Works the same way as HasCommFail, but for hardware failures: it reads only
		/// FieldUnitsHWFailure and RemoteUnitsHWFailure. The valve, main-line and per-model HWFail
		/// counters are ignored, and null yields false.
		/// </summary>
		public static bool HasHWFail(SubSystemSummary subsystem)
		{
			bool result;
			if (subsystem == null)
			{
				result = false;
			}
			else if (subsystem.FieldUnitsHWFailure <= 0 && subsystem.RemoteUnitsHWFailure <= 0)
			{
				result = false;
			}
			else
			{
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Numbering starts at 1, so the members run AccDay = 1 through AccFertYear = 8 and no
		/// member has the value 0. default(AccType) therefore matches no named member. The order is
		/// day, week, month, year, first for the plain accumulators and then for fertilizer.
		/// </summary>
		public enum AccType
		{
			AccDay = 1,
			AccWeek,
			AccMonth,
			AccYear,
			AccFertDay,
			AccFertWeek,
			AccFertMonth,
			AccFertYear
		}

		/// <summary>
		/// The values are partly implicit: None = 0, Name = 1, Description = 2 and AccessId = 3,
		/// then InternalNumber is explicitly 4, which matches the implicit value. There is a jump
		/// to FullId = 10 and Status = 11, then AccYear = 31, AccMonth = 32, AccWeek = 33 and
		/// AccDay = 34.
		/// </summary>
		public enum Columns
		{
			None,
			Name,
			Description,
			AccessId,
			InternalNumber = 4,
			FullId = 10,
			Status,
			/// <summary>
			/// These accumulator members run year-to-day with values 31–34, while AccType runs
			/// day-to-year with values 1–4. A value of one enum cannot be cast to the matching
			/// member of the other.
			/// </summary>
			AccYear = 31,
			AccMonth,
			AccWeek,
			AccDay
		}

		/// <summary>
		/// Holds property names of SubSystemSummary as plain strings. It does not cover every
		/// property that Copy and Update handle: FertPumpsStopped, FertPumpsPaused,
		/// ProgramsHasRemaining and the per-model FieldUnit, Remote, SCComm and SrcDec counters are
		/// absent. Code iterating this array therefore reaches only the names listed. Because the
		/// field is public, static and not readonly, the array and its elements are shared by every
		/// caller in the process.
		/// </summary>
		public static string[] RuntimeProperties = new string[]{
			"FertPumpsAlarm",
			"FertPumpsInUse",
			"FertPumpsManualOpen",
			"FertPumpsProgramOpen",
			"FertPumpsTotal",
			"FieldUnitsCommFailure",
			"FieldUnitsHWFailure",
			"FiltersFlushing",
			"FiltersManualOpen",
			"FiltersProgramOpen",
			"FiltersTotal",
			"MainLinesAlarm",
			"MainLinesManualOpen",
			"MainLinesProgramOpen",
			"MainLinesRun",
			"MainLinesTotal",
			"MainLinesCommFailure",
			"MainLinesHWFailure",
			"ProgramsAlarm",
			"ProgramsInProgram",
			"ProgramsNotActive",
			"ProgramsStop",
			"ProgramsTotal",
			"ProgramsUnitDisabled",
			"ProgramsWaiting",
			"ProgramsWaitToRelease",
			"ProgramsWatering",
			"RemoteUnitsCommFailure",
			"RemoteUnitsHWFailure",
			"ValvesCommFailure",
			"ValvesHWFailure",
			"ValvesManualOpen",
			"ValvesProgramOpen",
			"ValvesTotal",
			"AccYear",
			"AccMonth",
			"AccWeek",
			"AccDay",
			"AccFertYear",
			"AccFertMonth",
			"AccFertWeek",
			"AccFertDay",
			"MaxDayAlarmLevelReported",
			"MaxWeekAlarmLevelReported",
			"MaxMonthAlarmLevelReported",
			"MaxYearAlarmLevelReported",
			"MinDayAlarmLevelReported",
			"MinWeekAlarmLevelReported",
			"MinMonthAlarmLevelReported",
			"MinYearAlarmLevelReported",
			"MetersFertDayAccAlrm",
			"MetersFertWeekAccAlrm",
			"MetersFertMonthAccAlrm",
			"MetersFertYearAccAlrm",
			"MetersDayAccAlrm",
			"MetersWeekAccAlrm",
			"MetersMonthAccAlrm",
			"MetersYearAccAlrm",
			"VMetersDayAccAlrm",
			"VMetersWeekAccAlrm",
			"VMetersMonthAccAlrm",
			"VMetersYearAccAlrm"
		};
	}
}
