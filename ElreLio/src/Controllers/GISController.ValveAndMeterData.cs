/*
 * These methods fill a caller-supplied ElementInfo with a visual type, status details and failure
 * texts for a valve or a meter, and return its field unit id. Each method loads the element by id
 * through a new data-access object. It then reads that object's lookup lists (main lines, fert
 * pumps, meters, preview data), so those reads must follow the awaited Get. FillValveData covers
 * status bits, program and owner alarms, and accumulated water and fertilizer amounts.
 * FillMeterData reports only owner name and alarm. Both end by passing the connection details to
 * FillPhysicalConnection when a module is present.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using System.Xml.Serialization;
using System.Xml.Xsl;

using ElreLio.AppLogic;

using SYTAREX.Application;
using SYTAREX.Application.Helper;
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Resources;
using SYTAREX.Service.Helper;
using SYTAREX.Service.Interfaces.DataEntities;
using Newtonsoft.Json;

namespace ElreLio.Controllers
{
	public partial class GISController : BaseController
	{
		/// <summary>
		/// Returns the valve's FieldUnitId after writing its details and failures into ei. The
		/// owner type decides both the visual type and which lookup the owner's alarm and meter
		/// come from.
		/// </summary>
		private async Task<int> FillValveData(ElementInfo ei, int id)
		{
			var doVAL = new DOValveSAL();

			var doValve = await doVAL.Get(id, true, true);

			// Owners other than a filter program, fert pump or main line fall back to the generic
			// digital output type.
			if (doValve.OwnerType == (byte)IccEntityType.FilterProgram)
				ei.ElementType = SytarexDictionary.UserView_Enum_VisualTypes_FilterValve;
			else if (doValve.OwnerType == (byte)IccEntityType.FertPump)
				ei.ElementType = SytarexDictionary.UserView_Enum_VisualTypes_FertValve;
			else if (doValve.OwnerType == (byte)IccEntityType.MainLine)
			{
				// Main-line valves split into main valve and ordinary valve on the MainValve flag.
				if (doValve.MainValve)
					ei.ElementType = SytarexDictionary.UserView_Enum_VisualTypes_MainValve;
				else
					ei.ElementType = SytarexDictionary.UserView_Enum_VisualTypes_Valve;
			}
			else
				ei.ElementType = IccDictionary.DigitalOutput;

			var fieldUnitId = doValve.FieldUnitId;

			// A null StatusBits becomes 0, so every bitwise hardware check further down reads as
			// clear.
			var statusBits = doValve.StatusBits ?? 0;

			var manualOpen = DigitalOutputBL.IsManualOpen(statusBits, false);
			var autoOpen = DigitalOutputBL.IsProgramOpen(statusBits);

			// Manual and program open are folded into one Status entry: both true gives the
			// combined status, neither gives Closed.
			if (manualOpen && autoOpen)
				ei.Details.Add(SytarexDictionary.Status, IccDictionary.DigitalOutputStatus_ManualAutoOpen);
			else if (manualOpen)
				ei.Details.Add(SytarexDictionary.Status, IccDictionary.DigitalOutputStatus_ManualOpen);
			else if (autoOpen)
				ei.Details.Add(SytarexDictionary.Status, IccDictionary.DigitalOutputStatus_AutoOpen);
			else
				ei.Details.Add(SytarexDictionary.Status, IccDictionary.DigitalOutputStatus_Closed);

			// The sample time is added only when present and is shown shifted by the controller's
			// UtcOffset.
			if (doValve.LastSample != null)
				ei.Details.Add(IccDictionary.LastSample, Utilities.GetFormattedDateTime(doValve.LastSample, this.UtcOffset));

			// ProgramStatus is the valve's own status, so every program returned for this valve
			// gets the same failure text. A status outside the four alarm cases below leaves the
			// text empty, giving an entry such as "<program label> P1: ".
			if (IrrigationProgramBL.IsAlarmStatus((byte)doValve.ProgramStatus))
			{
				foreach (var irrigationProgram in GetProgramsWithAlarmForValve(doVAL.IrrigationPrograms, doValve.Id))
				{
					var program = string.Format("{0} {1}", IccDictionary.IrrigationProgram, irrigationProgram.Name);
					var failures = string.Empty;

					if (doValve.ProgramStatus == (byte)IrrigationProgram.ProgramStatuses.AlarmNoFlow)
						failures = SytarexDictionary.IrrigationProgramDef_StatusUnOpen;
					else if (doValve.ProgramStatus == (byte)IrrigationProgram.ProgramStatuses.AlarmLowFlow)
						failures = SytarexDictionary.IrrigationProgramDef_StatusLowFlow;
					else if (doValve.ProgramStatus == (byte)IrrigationProgram.ProgramStatuses.AlarmHighFlow)
						failures = SytarexDictionary.IrrigationProgramDef_StatusHighFlow;
					else if (doValve.ProgramStatus == (byte)IrrigationProgram.ProgramStatuses.AlarmNoFertFlow)
						failures = SytarexDictionary.IrrigationProgramDef_StatusStopUnopenFert;

					ei.Failures.Add(String.Concat(program, ": ", failures));
				}
			}			

			if (doValve.OwnerType == (byte)IccEntityType.MainLine)
			{
				// The owner's alarm is reported only when the line is found and Alarm is above 0.
				// An alarm value outside the three known ones adds the line name with an empty
				// text.
				var ml = doVAL.MainLinesLookup.Where(l => l.Id == doValve.OwnerID).FirstOrDefault();

				if (ml != null && ml.Alarm > 0)
				{
					var mainLine = String.Format("{0} {1}", IccDictionary.MainLine, ml.Name);
					var failures = string.Empty;

					if (ml.Alarm == (int)MainLine.MainLineAlarms.UncontrolWater)
						failures = IccDictionary.MainLineDef_InUncontrolWaterAlarm;
					else if (ml.Alarm == (int)MainLine.MainLineAlarms.UncontrolFert)
						failures = IccDictionary.MainLineDef_InUncontrolFertAlarm;
					else if (ml.Alarm == (int)MainLine.MainLineAlarms.Burst)
						failures = IccDictionary.MainLineStatus_Burst;

					ei.Failures.Add(String.Concat(mainLine, ": ", failures));
				}
			}
			else if (doValve.OwnerType == (byte)IccEntityType.FertPump)
			{
				// UncontrolPump is tested before UnopenPump, so a pump with both bits set reports
				// only the uncontrolled text.
				var fertPump = doVAL.FertPumpsLookup.Where(l => l.Id == doValve.OwnerID).FirstOrDefault();

				if (fertPump != null && FertPumpBL.IsAlarm(fertPump.Status))
				{
					var fertPp = String.Format("{0} {1}", IccDictionary.FertPump, fertPump.Name);
					var failures = string.Empty;

					if ((fertPump.Status & (int)FertPump.FertPumpStatuses.UncontrolPump) != 0)
						failures = IccDictionary.FertPumpStatus_Uncontroled;
					else if ((fertPump.Status & (int)FertPump.FertPumpStatuses.UnopenPump) != 0)
						failures = IccDictionary.FertPumpStatus_Unopen;

					ei.Failures.Add(String.Concat(fertPp, ": ", failures));
				}
			}

			// Water time is always shown. A volume is appended only when the owner leads to a
			// meter whose unit id is above 0 and whose unit the cache returns. Otherwise the
			// Accumulator entry holds the time alone.
			if (doValve.ValveAccumulation != null)
			{
				var waterTime = Utilities.GetFormattedTimeDuration(doValve.ValveAccumulation.WaterTime);
				double? waterQuantity = null;

				var decimalPlaces = 0;
				Unit unit = null;
				var unitId = 0;

				MainLineLookupData ml = null;
				FertPumpLookupData fertPump = null;

				// An OwnerID of 0 or less skips the meter search entirely, leaving unitId at 0 and
				// the quantity null.
				if (doValve.OwnerType == (byte)IccEntityType.MainLine && doValve.OwnerID > 0)
				{
					if (doVAL.MainLinesLookup != null)
					{
						ml = doVAL.MainLinesLookup.Where(l => l.Id == doValve.OwnerID).FirstOrDefault();

						// MeterType selects which list MeterID is searched in: virtual meters when
						// it equals VirtualMeter, the ordinary meter lookup otherwise.
						if (ml != null && ml.MeterID > 0 && ml.MeterType == (int)IccEntityType.VirtualMeter)
						{
							var m1 = doVAL.VirtualMetersLookup.Where(l => l.Id == ml.MeterID).FirstOrDefault();

							unitId = m1.VolumeUnit;
							decimalPlaces = m1.VolumeDecimalPlaces;
							unit = SYTAREX.Application.CacheData.Cache.GetUnit(unitId);
						}
						else if (ml != null && ml.MeterID > 0)
						{
							var m2 = doVAL.MetersLookup.Where(l => l.Id == ml.MeterID).FirstOrDefault();

							unitId = m2.VolumeUnit;
							decimalPlaces = m2.VolumeDecimalPlaces;
							unit = SYTAREX.Application.CacheData.Cache.GetUnit(unitId);
						}
					}

					// WaterVolume is held in cubic meters and is converted into the meter's volume
					// unit. Example: 12.5 with a cubic-meter meter of 1 decimal place displays as
					// the time, " , ", then 12.5 with that unit's abbreviation.
					if (unitId > 0)
						waterQuantity = UnitBL.Convert(Unit.Units.CubicMeter, (Unit.Units)unitId, doValve.ValveAccumulation.WaterVolume);
				}
				else if (doValve.OwnerType == (byte)IccEntityType.FertPump && doValve.OwnerID > 0)
				{
					if (doVAL.FertPumpsLookup != null)
					{
						// Unlike the main-line branch, a fert-pump owner's meter is always looked
						// up among ordinary meters, never virtual ones.
						fertPump = doVAL.FertPumpsLookup.Where(l => l.Id == doValve.OwnerID).FirstOrDefault();

						if (fertPump != null && fertPump.MeterID > 0)
						{
							var meter = doVAL.MetersLookup.Where(l => l.Id == fertPump.MeterID).FirstOrDefault();

							unitId = meter.VolumeUnit;
							decimalPlaces = meter.VolumeDecimalPlaces;
							unit = SYTAREX.Application.CacheData.Cache.GetUnit(unitId);
						}
					}

					if (unitId > 0)
						waterQuantity = UnitBL.Convert(Unit.Units.CubicMeter, (Unit.Units)unitId, doValve.ValveAccumulation.WaterVolume);
				}

				// Both checks are needed because the cache may return no unit even when the
				// conversion ran; in that case only the time is shown.
				if (waterQuantity != null && unit != null)
				{
					var quantity = Utilities.GetFormattedValue(waterQuantity ?? 0, decimalPlaces, unit.Abbreviation);

					ei.Details.Add(IccDictionary.Accumulator, String.Format("{0} , {1}", waterTime, quantity));
				}
				else
					ei.Details.Add(IccDictionary.Accumulator, waterTime);

				//Fert
				if (ml != null)
				{
					// Fert1..Fert4 are pump ids on the main line, with 0 meaning none. The
					// water-time, unit and quantity variables are reused, with the quantity
					// cleared for each pump. Example: water at 12.5 m3 followed by a meterless
					// Fert1 shows only the time under Fert1.
					if (ml.Fert1 > 0)
					{
						// ml is set only in the main-line branch above, so this per-pump
						// fertilizer breakdown appears only for main-line valves. Each configured
						// pump found in the lookup adds one entry with its own detail key.
						fertPump = doVAL.FertPumpsLookup.Where(l => l.Id == ml.Fert1).FirstOrDefault();

						if (fertPump != null)
						{
							waterTime = Utilities.GetFormattedTimeDuration(doValve.ValveAccumulation.Fert1Time);
							waterQuantity = null;

							// A pump without a meter keeps unitId, unit and decimalPlaces from the
							// previous section, but the quantity stays null, so only the time is
							// written.
							if (fertPump.MeterID > 0)
							{
								var meter = doVAL.MetersLookup.Where(l => l.Id == fertPump.MeterID).FirstOrDefault();

								unitId = meter.VolumeUnit;
								decimalPlaces = meter.VolumeDecimalPlaces;
								unit = SYTAREX.Application.CacheData.Cache.GetUnit(unitId);

								// The conversion uses this pump's own Fert1Volume, again from
								// cubic meters into the pump meter's unit.
								if (unitId > 0)
									waterQuantity = UnitBL.Convert(Unit.Units.CubicMeter, (Unit.Units)unitId, doValve.ValveAccumulation.Fert1Volume);
							}

							if (waterQuantity != null && unit != null)
							{
								var quantity = Utilities.GetFormattedValue(waterQuantity ?? 0, decimalPlaces, unit.Abbreviation);

								ei.Details.Add(IccDictionary.IODef_DO_Acc_Fert1Quantity, String.Format("{0} , {1}", waterTime, quantity));
							}
							else
								ei.Details.Add(IccDictionary.IODef_DO_Acc_Fert1Quantity, waterTime);
						}
					}

					// Same steps as Fert1, using Fert2Time, Fert2Volume and the Fert2 detail key;
					// a zero id skips the pump.
					if (ml.Fert2 > 0)
					{
						fertPump = doVAL.FertPumpsLookup.Where(l => l.Id == ml.Fert2).FirstOrDefault();

						if (fertPump != null)
						{
							waterTime = Utilities.GetFormattedTimeDuration(doValve.ValveAccumulation.Fert2Time);
							waterQuantity = null;

							if (fertPump.MeterID > 0)
							{
								var meter = doVAL.MetersLookup.Where(l => l.Id == fertPump.MeterID).FirstOrDefault();

								unitId = meter.VolumeUnit;
								decimalPlaces = meter.VolumeDecimalPlaces;
								unit = SYTAREX.Application.CacheData.Cache.GetUnit(unitId);

								if (unitId > 0)
									waterQuantity = UnitBL.Convert(Unit.Units.CubicMeter, (Unit.Units)unitId, doValve.ValveAccumulation.Fert2Volume);
							}

							if (waterQuantity != null && unit != null)
							{
								var quantity = Utilities.GetFormattedValue(waterQuantity ?? 0, decimalPlaces, unit.Abbreviation);

								ei.Details.Add(IccDictionary.IODef_DO_Acc_Fert2Quantity, String.Format("{0} , {1}", waterTime, quantity));
							}
							else
								ei.Details.Add(IccDictionary.IODef_DO_Acc_Fert2Quantity, waterTime);
						}
					}

					// Same steps for the third pump slot, with Fert3Time and Fert3Volume.
					if (ml.Fert3 > 0)
					{
						fertPump = doVAL.FertPumpsLookup.Where(l => l.Id == ml.Fert3).FirstOrDefault();

						if (fertPump != null)
						{
							waterTime = Utilities.GetFormattedTimeDuration(doValve.ValveAccumulation.Fert3Time);
							waterQuantity = null;

							if (fertPump.MeterID > 0)
							{
								var meter = doVAL.MetersLookup.Where(l => l.Id == fertPump.MeterID).FirstOrDefault();

								unitId = meter.VolumeUnit;
								decimalPlaces = meter.VolumeDecimalPlaces;
								unit = SYTAREX.Application.CacheData.Cache.GetUnit(unitId);

								if (unitId > 0)
									waterQuantity = UnitBL.Convert(Unit.Units.CubicMeter, (Unit.Units)unitId, doValve.ValveAccumulation.Fert3Volume);
							}

							if (waterQuantity != null && unit != null)
							{
								var quantity = Utilities.GetFormattedValue(waterQuantity ?? 0, decimalPlaces, unit.Abbreviation);

								ei.Details.Add(IccDictionary.IODef_DO_Acc_Fert3Quantity, String.Format("{0} , {1}", waterTime, quantity));
							}
							else
								ei.Details.Add(IccDictionary.IODef_DO_Acc_Fert3Quantity, waterTime);
						}
					}

					// Same steps for the fourth pump slot, with Fert4Time and Fert4Volume.
					if (ml.Fert4 > 0)
					{
						fertPump = doVAL.FertPumpsLookup.Where(l => l.Id == ml.Fert4).FirstOrDefault();

						if (fertPump != null)
						{
							waterTime = Utilities.GetFormattedTimeDuration(doValve.ValveAccumulation.Fert4Time);
							waterQuantity = null;

							if (fertPump.MeterID > 0)
							{
								var meter = doVAL.MetersLookup.Where(l => l.Id == fertPump.MeterID).FirstOrDefault();

								unitId = meter.VolumeUnit;
								decimalPlaces = meter.VolumeDecimalPlaces;
								unit = SYTAREX.Application.CacheData.Cache.GetUnit(unitId);

								if (unitId > 0)
									waterQuantity = UnitBL.Convert(Unit.Units.CubicMeter, (Unit.Units)unitId, doValve.ValveAccumulation.Fert4Volume);
							}

							if (waterQuantity != null && unit != null)
							{
								var quantity = Utilities.GetFormattedValue(waterQuantity ?? 0, decimalPlaces, unit.Abbreviation);

								ei.Details.Add(IccDictionary.IODef_DO_Acc_Fert4Quantity, String.Format("{0} , {1}", waterTime, quantity));
							}
							else
								ei.Details.Add(IccDictionary.IODef_DO_Acc_Fert4Quantity, waterTime);
						}
					}
				}
			}

			// Fallas
			if (DigitalOutputBL.HasCommFail(statusBits))
				ei.Failures.Add(IccDictionary.CommFail);

			// Each hardware bit is tested on its own, so one status word can add several failure
			// entries.
			if ((statusBits & (int)DOValve.StatusBit.ACFail) > 0)
				ei.Failures.Add(IccDictionary.DigitalOutputHWStatus_ACFailure);
			if ((statusBits & (int)DOValve.StatusBit.ModuleOverflow) > 0)
				ei.Failures.Add(IccDictionary.DigitalOutputHWStatus_ModuleOverflowFailure);
			if ((statusBits & (int)DOValve.StatusBit.OverCurrent) > 0)
				ei.Failures.Add(IccDictionary.DigitalOutputHWStatus_OverCurrent);
			if ((statusBits & (int)DOValve.StatusBit.Overflow) > 0)
				ei.Failures.Add(IccDictionary.DigitalOutputHWStatus_OverflowFailure);
			// RTUFailure takes precedence: when it is set, HWFailure is not reported even if its
			// bit is also set.
			if ((statusBits & (int)DOValve.StatusBit.RTUFailure) > 0)
				ei.Failures.Add(IccDictionary.DigitalOutputHWStatus_RTUFailure);
			else if ((statusBits & (int)DOValve.StatusBit.HWFailure) > 0)
				ei.Failures.Add(IccDictionary.DigitalOutputHWStatus_HWFailure);

			if ((statusBits & (int)DOValve.StatusBit.SolenoidMechanicalProblem) > 0)
				ei.Failures.Add(IccDictionary.DigitalOutputHWStatus_SolenoidMechanicalProblem);
			if ((statusBits & (int)DOValve.StatusBit.SolenoidNotConnected) > 0)
				ei.Failures.Add(IccDictionary.DigitalOutputHWStatus_SolenoidNotConnected);

			// The nullable connection type is cast to the enum only after its null check, and a
			// module id of 0 or less skips the call.
			if (doValve.PhysicalConnectionType != null && doValve.IOModuleId > 0)
				await FillPhysicalConnection(ei, doValve.IOModuleChannel, (IOPhysicalConnectionType)doValve.PhysicalConnectionType, doValve.IOModuleId, doVAL.PhysicalConnectionPreview);

			// fieldUnitId was read before any detail work, so it does not depend on which branches
			// ran.
			return fieldUnitId;
		}

		/// <summary>
		/// Returns 0 and leaves ei untouched when no meter is found for the id; otherwise returns
		/// the meter's FieldUnitId.
		/// </summary>
		private async Task<int> FillMeterData(ElementInfo ei, int id)
		{
			var metDI_SAL = new MeterDI_SAL();

			var meterDI = await metDI_SAL.Get(id);

			int fieldUnitId = 0;

			if (meterDI != null)
			{
				fieldUnitId = meterDI.FieldUnitId;

				// Meters owned by a main line or by a virtual meter are both shown as a main line.
				// In both cases OwnerID is looked up in the main-line list.
				if (meterDI.OwnerType == (byte)IccEntityType.MainLine
					|| meterDI.OwnerType == (byte)IccEntityType.VirtualMeter)
				{
					ei.ElementType = IccDictionary.UserView_Enum_VisualTypes_MainLine;

					var ml = metDI_SAL.MainLinesLookup.Where(l => l.Id == meterDI.OwnerID).FirstOrDefault();
					ei.Details.Add(IccDictionary.MainLine, ml.Name);

					if (ml.Alarm > 0)
					{
						var failures = string.Empty;

						if (ml.Alarm == (int)MainLine.MainLineAlarms.UncontrolWater)
							failures = IccDictionary.MainLineDef_InUncontrolWaterAlarm;
						else if (ml.Alarm == (int)MainLine.MainLineAlarms.UncontrolFert)
							failures = IccDictionary.MainLineDef_InUncontrolFertAlarm;
						else if (ml.Alarm == (int)MainLine.MainLineAlarms.Burst)
							failures = IccDictionary.MainLineStatus_Burst;

						// The failure is prefixed with the generic main-line label rather than the
						// line's name, which already appears in Details.
						ei.Failures.Add(String.Concat(IccDictionary.MainLine, ": ", failures));

					}
				}
				else if (meterDI.OwnerType == (byte)IccEntityType.FertPump)
				{
					// Owner types other than main line, virtual meter or fert pump leave
					// ElementType as the caller set it and add no details.
					ei.ElementType = IccDictionary.FertPump;

					var fertPump = metDI_SAL.FertPumpsLookup.Where(l => l.Id == meterDI.OwnerID).FirstOrDefault();
					ei.Details.Add(IccDictionary.FertPump, fertPump.Name);

					if (FertPumpBL.IsAlarm(fertPump.Status))
					{
						var failures = string.Empty;

						// As in the valve path, the uncontrolled bit wins over the unopen bit when
						// both are set.
						if ((fertPump.Status & (int)FertPump.FertPumpStatuses.UncontrolPump) != 0)
							failures = IccDictionary.FertPumpStatus_Uncontroled;
						else if ((fertPump.Status & (int)FertPump.FertPumpStatuses.UnopenPump) != 0)
							failures = IccDictionary.FertPumpStatus_Unopen;

						// The prefix here is the fert-alarm label, not the pump's name.
						ei.Failures.Add(String.Concat(IccDictionary.IODef_FILTER_PUMP_ALARMFERT, ": ", failures));

					}
				}

				// Same guard as for valves, so the connection is filled only for a meter on an I/O
				// module with a known connection type.
				if (meterDI.IOModuleId > 0 && meterDI.PhysicalConnectionType != null)
					await FillPhysicalConnection(ei, meterDI.IOModuleChannel, (IOPhysicalConnectionType)meterDI.PhysicalConnectionType, meterDI.IOModuleId, metDI_SAL.PhysicalConnectionPreview);
			}

			return fieldUnitId;
		}
	}
}
