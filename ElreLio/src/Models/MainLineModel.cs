/*
 * Builds a view model for a main line, either from a full MainLine record or from a lighter
 * MainLineLookupData record. The constructors copy plain fields, convert timestamps with the UTC
 * offset, and read status, alarm, ExStatus and pending-request values into flags, status text and
 * an image key. The MainLine overload of PrepareAllData then uses dictionaries of already loaded
 * valves, meters, filter programs and the fert farm. From these it fills linked elements
 * (ElementLinkModel) and works out the user's permissions. User must be assigned before that call,
 * because the permission checks read it. The permission checks share a cached authority value, and
 * SetOutputs fills the per-valve operate map that CanOperateValve reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Threading.Tasks;
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Application;
using SYTAREX.Resources;
using SYTAREX.Service.Interfaces.DataEntities;
using ElreLio.AppLogic;

namespace ElreLio.Models
{
	/// <summary>
	/// Holds the display state for one main line, plus links to its meter, valves, programs, filter
	/// program and fert farm.
	/// </summary>
	public class MainLineModel : IEntity
	{
		/// <summary>
		/// Maps a digital output id to whether the user may operate that valve.
		/// UpdateValveAuthority fills it, and CanOperateValve treats any id not in the map as not
		/// operable.
		/// </summary>
		private Dictionary<int, bool> CanOperateValveMap = new Dictionary<int, bool>();
		/// <summary>
		/// Offset passed to every timestamp conversion and to each child model built here.
		/// </summary>
		private int utcOffset;
		/// <summary>
		/// Set to false again, and then possibly to true, on each call to the MainLine overload of
		/// PrepareAllData.
		/// </summary>
		private bool defaultStopForever = false;


		public MainLineModel(MainLine mainLine, FieldUnit fu, int utcOffset)
		{
			// With a null record only Id and Name are set, so FieldUnit, Meter and every flag keep
			// their default values.
			if (mainLine == null)
			{
				this.Id = 0;
				this.Name = String.Empty;
				return;
			}
			this.FieldUnit = fu;
			this.utcOffset = utcOffset;
			this.Name = mainLine.Name;
			this.Desc = mainLine.Description;
			this.Id = mainLine.Id;
			this.Longitude = mainLine.Longitude;
			this.Latitude = mainLine.Latitude;
			this.LastSample = ElreLioUtils.GetSortedDatetime(mainLine.LastSample, this.utcOffset);
			this.LastSampleStr = Utilities.GetFormattedDateTime(mainLine.LastSample, this.utcOffset);
			this.LastUpdate = ElreLioUtils.GetSortedDatetime(mainLine.LastUpdate, this.utcOffset);
			this.LastUpdateStr = Utilities.GetFormattedDateTime(mainLine.LastUpdate, this.utcOffset);
			this.MainValveStayOpen = mainLine.IsMainStayOpen;
			this.SuspendFlowControlWhenFlushing = mainLine.SuspendFlowControlWhenFlushing;
			this.UnopenTimeout = mainLine.UnopenTimeout;
			this.LineFillTime = mainLine.LineFillTime;
			// IsRun and IsStop are both false for any status other than Run and Stop.
			this.IsRun = mainLine.Status == (int)MainLine.MainLineStatuses.Run;
			this.IsStop = mainLine.Status == (int)MainLine.MainLineStatuses.Stop;
			// Any alarm value other than NoAlarm counts as an alarm, whether it is higher or
			// lower.
			this.IsAlarm = mainLine.Alarm != (int)MainLine.MainLineAlarms.NoAlarm;
			this.CentralFertMainLineId = mainLine.CentralFertMainLineId;
			this.MainValveOpenFirst = mainLine.MainValveOpenFirst;
			this.MainValveCloseFirst = mainLine.MainValveCloseFirst;
			this.IsCentralFert = mainLine.IsCentralFert;
			// Starts with an empty link so Meter is never null after a non-null construction.
			this.Meter = new ElementLinkModel();

			// GetStatusImage reads IsAlarm, IsStop and FieldUnit, so these must be assigned before
			// this call.
			this.UpdateStatusFromMainLine(mainLine);
			SetPendings(mainLine.PendingRequest);
		}

		/// <summary>
		/// Same as the MainLine constructor, but it does not copy MainValveStayOpen,
		/// SuspendFlowControlWhenFlushing, UnopenTimeout, LineFillTime or the central-fert and
		/// valve-order fields, so those keep their default values.
		/// </summary>
		public MainLineModel(MainLineLookupData mainLine, FieldUnit fu, int utcOffset)
		{
			if (mainLine == null)
			{
				this.Id = 0;
				this.Name = String.Empty;
				return;
			}
			this.FieldUnit = fu;
			this.utcOffset = utcOffset;
			this.Name = mainLine.Name;
			this.Desc = mainLine.Description;
			this.Id = mainLine.Id;
			this.Longitude = mainLine.Longitude;
			this.Latitude = mainLine.Latitude;
			this.LastSample = ElreLioUtils.GetSortedDatetime(mainLine.LastSample, this.utcOffset);
			this.LastSampleStr = Utilities.GetFormattedDateTime(mainLine.LastSample, this.utcOffset);
			this.LastUpdate = ElreLioUtils.GetSortedDatetime(mainLine.LastUpdate, this.utcOffset);
			this.LastUpdateStr = Utilities.GetFormattedDateTime(mainLine.LastUpdate, this.utcOffset);
			this.IsRun = mainLine.Status == (int)MainLine.MainLineStatuses.Run;
			this.IsStop = mainLine.Status == (int)MainLine.MainLineStatuses.Stop;
			this.IsAlarm = mainLine.Alarm != (int)MainLine.MainLineAlarms.NoAlarm;
			this.Meter = new ElementLinkModel();

			this.UpdateStatusFromMainLine(mainLine);
			SetPendings(mainLine.PendingRequest);
		}

		/// <summary>
		/// Returns an empty link for a null meter; otherwise it builds the child model, prepares
		/// its data and returns that model's link.
		/// </summary>
		private async Task<ElementLinkModel> SetMeter(MainLine mainLine, VirtualMeter vmeter)
		{
			if (vmeter == null)
				return new ElementLinkModel();
			VirtualMeterModel vmModel = new VirtualMeterModel(vmeter, this.FieldUnit, this.utcOffset);

			await vmModel.PrepareAllData(false);
			return vmModel.GetEntityLink();

		}

		private async Task<ElementLinkModel> SetMeter(MainLine mainLine, MeterDI meter)
		{
			if (meter == null)
				return new ElementLinkModel();
			MeterModel mModel = new MeterModel(meter, this.FieldUnit, this.utcOffset);

			mModel.User = this.User;
			await mModel.PrepareAllData(mainLine);
			return mModel.GetEntityLink();

		}

		private async Task<ElementLinkModel> SetMeter(MainLine mainLine, MeterLookupData meter, IccEntityType meterType)
		{
			if (meter == null)
				return new ElementLinkModel();
			// Only MeterDI gives a MeterModel; any other type is built as a VirtualMeterModel.
			if (meterType == IccEntityType.MeterDI)
			{
				MeterModel mModel = new MeterModel(meter, this.FieldUnit, this.utcOffset);

				mModel.User = this.User;
				await mModel.PrepareAllData(true);
				return mModel.GetEntityLink();
			}
			else
			{
				VirtualMeterModel mModel = new VirtualMeterModel(meter, this.FieldUnit, this.utcOffset);

				mModel.User = this.User;
				await mModel.PrepareAllData(true);
				return mModel.GetEntityLink();
			}
		}

		public void SetOutputs(MainLine ml, Dictionary<int, DigitalOutputLookupData> valves)
		{
			// Outputs is replaced on every call, so it is empty rather than null when either input
			// is missing.
			this.Outputs = new List<ElementLinkModel>();
			if (ml.MainLineValves == null || valves == null)
				return;
			foreach (MainLineValve mlv in ml.MainLineValves)
			{
				// Valves not found in the dictionary are skipped without an error.
				if (valves.ContainsKey(mlv.DOValveID))
				{
					DigitalOutputModel doModel = new DigitalOutputModel(valves[mlv.DOValveID], this.FieldUnit, this.utcOffset);
					doModel.User = this.User;
					this.Outputs.Add(doModel.GetEntityLink());

					this.UpdateValveAuthority(ml.Id, valves[mlv.DOValveID]);
				}
			}

			// Main Valve Access Edit
			if (ml.MainValve > 0 && valves.ContainsKey(ml.MainValve))
			{
				// The main valve's permission is recorded in the map even though it is added to
				// Outputs only if it is also listed in MainLineValves.
				this.UpdateValveAuthority(ml.Id, valves[ml.MainValve]);
			}
		}

		private void UpdateValveAuthority(int mlId, DigitalOutputLookupData valve)
		{
			// The user may operate the valve when their IODefAccess level for it, under this main
			// line, is Operate or higher.
			bool canEdit = this.User.GetUserAuthority(
				Role.Authorities.IODefAccess, this.FieldUnit.Id, mlId,
				IccEntityType.MainLine, IccEntityType.DigitalOutput, valve.Id) >= Role.AccessType.Operate;

			// A later call for the same valve id overwrites the earlier answer instead of adding a
			// duplicate key.
			if (!this.CanOperateValveMap.ContainsKey(valve.Id))
			{
				this.CanOperateValveMap.Add(valve.Id, canEdit);
			}
			else
			{
				this.CanOperateValveMap[valve.Id] = canEdit;
			}
		}

		public async Task SetPrograms(MainLine ml, List<IrrigationProgram> programs, Project project)
		{
			// Replaced on every call, so a null program list leaves it empty.
			this.Programs = new List<ElementLinkModel>();
			if (programs == null)
				return;

			foreach (IrrigationProgram p in programs)
			{
				IrrigationProgramModel vModel = new IrrigationProgramModel(p, project, this.FieldUnit, this.utcOffset);
				vModel.User = this.User;
				// Each program gets its preview formatted with "<br/>" between entries, and its
				// link is appended in list order.
				await vModel.PrepareAllData(p, null, null, null, null, null, null);
				await vModel.SetFormattedPreview(p, project, "<br/>");
				this.Programs.Add(vModel.GetEntityLink());
			}
		}

		private bool IsValvesInStatus(MainLine mainLine, Dictionary<int, DigitalOutputLookupData> valves, List<DOValve.StatusBit> statuses)
		{
			if (mainLine.MainLineValves == null)
				return false;

			// ORs the requested bits into one mask. For example, ManualOpen plus ProgramOpen
			// matches a valve that has either bit set; an empty list gives mask 0 and the method
			// returns false.
			int status = 0;
			foreach (DOValve.StatusBit s in statuses)
				status |= (int)s;

			foreach (MainLineValve mlv in mainLine.MainLineValves)
			{
				// Only valves present in the dictionary are tested, and the first match returns
				// true.
				if (valves.ContainsKey(mlv.DOValveID))
				{
					if ((valves[mlv.DOValveID].Status & status) != 0)
						return true;
				}
			}
			return false;
		}

		private ElementLinkModel GetMainValve(MainLine mainLine, Dictionary<int, DigitalOutputLookupData> valves)
		{
			// A zero id or an id not in the dictionary gives an empty link.
			if ((mainLine.MainValve == 0) || (!valves.ContainsKey(mainLine.MainValve)))
				return new ElementLinkModel();

			DigitalOutputModel doModel = new DigitalOutputModel(valves[mainLine.MainValve], this.FieldUnit, this.utcOffset);
			return doModel.GetEntityLink();
		}

		public ElementLinkModel GetActiveProgram(MainLine mainLine, List<IrrigationProgram> irrigrationPrograms)
		{
			if (mainLine == null)
				return new ElementLinkModel();
			MainLineSAL sal = new MainLineSAL();
			var programs = sal.IrrigationPrograms;
			if (irrigrationPrograms == null)
				return new ElementLinkModel();
			IrrigationProgramModel tmp = null;
			foreach (IrrigationProgram p in irrigrationPrograms)
			{
				// Only programs that have a nonzero irrigation group and belong to this main line
				// are considered.
				if ((p.IrrigationGroupId != 0) &&
					(p.MainLineId == mainLine.Id))
				{
					IrrigationProgramModel ipModel = new IrrigationProgramModel(p, null, this.FieldUnit, this.utcOffset);

					// A watering program wins at once. Otherwise the priority is ProgramWait, then
					// alarm, then stop, then waiting for release or group. For example, [stop A,
					// alarm B, ProgramWait C, alarm D] selects C.
					if (ipModel.IsWatering)
					{
						tmp = ipModel;
						break;
					}

					// The first ProgramWait found is kept, because later ones do not replace a
					// ProgramWait.
					if (ipModel.IsProgramWait)
					{
						if (tmp == null || !tmp.IsProgramWait)
							tmp = ipModel;
						continue;
					}

					// A later alarm replaces an earlier alarm or any lower-priority program, but
					// not a ProgramWait.
					if (ipModel.IsAlarm)
					{
						if (tmp == null || !tmp.IsProgramWait)
							tmp = ipModel;
						continue;
					}

					// Each case ends with continue, so a program is ranked only by the first of
					// these flags it has.
					if (ipModel.IsInStop)
					{
						if (tmp == null || (!tmp.IsProgramWait && !tmp.IsAlarm))
							tmp = ipModel;
						continue;
					}

					if (ipModel.IsWaitForRelease || ipModel.IsGroupWait)
					{
						if (tmp == null || (!tmp.IsProgramWait && !tmp.IsAlarm && !tmp.IsInStop))
							tmp = ipModel;
					}
				}
			}
			// No matching program gives an empty link.
			if (tmp == null)
				return new ElementLinkModel();

			return tmp.GetEntityLink();
		}

		private string GetStatusText(string flow, int mainLineStatus, int mainLineAlarm)
		{
			string txt;

			// An alarm takes precedence over status. For example, status Run with alarm Burst
			// shows the burst text, and an alarm code with no named case shows the alarm label
			// followed by the number.
			if (mainLineAlarm > (int)MainLine.MainLineAlarms.NoAlarm)
			{
				switch ((MainLine.MainLineAlarms)mainLineAlarm)
				{
					case MainLine.MainLineAlarms.UncontrolWater:
						txt = IccDictionary.MainLineStatus_UncontroledWater;
						break;
					case MainLine.MainLineAlarms.UncontrolFert:
						txt = IccDictionary.MainLineStatus_UncontroledFert;
						break;
					case MainLine.MainLineAlarms.Burst:
						txt = IccDictionary.MainLineStatus_Burst;
						break;
					default:
						txt = IccDictionary.MainLineDef_DisplayAlarm + " " + mainLineAlarm.ToString();
						break;
				}
			}
			else if (mainLineStatus == (int)MainLine.MainLineStatuses.Stop)
			{
				txt = IccDictionary.MainLineStatus_Stop;
			}
			else if (mainLineStatus == (int)MainLine.MainLineStatuses.Run)
			{
				// While running, a formatted flow, if one is given, replaces the plain run text.
				if (!String.IsNullOrEmpty(flow))
				{
					txt = flow;
				}
				else
				{
					txt = IccDictionary.MainLineStatus_Run;
				}
			}
			else
			{
				// A status other than Stop or Run shows the unknown-status label followed by the
				// raw number.
				txt = IccDictionary.MainLineDef_UnknownStatus + " " + mainLineStatus.ToString();
			}
			return txt;
		}

		private string GetStatusImage(int mainLineExStatus)
		{
			// Reads the IsWatering, IsAlarm and IsStop properties, so callers must set them first.
			bool isWatering = this.IsWatering;
			bool isAlarm = this.IsAlarm;
			bool isStop = this.IsStop;
			// Builds a key by appending suffixes. For example, watering with an alarm, no stop and
			// no issues gives "ml_o_a", and closed and stopped gives "ml_c_w".
			string Img = "ml";
			if (isWatering)
			{
				Img += "_o";
			}
			else
			{
				Img += "_c";
			}
			if (isAlarm)
				Img += "_a";
			if (isStop)
				Img += "_w";
			// "_p" is added when the field unit reports a major issue or when ExStatus has bit
			// 0x04, 0x08 or 0x10 set.
			if (FieldUnitBL.HasMajorIssue(this.FieldUnit) || ((mainLineExStatus & 0x04) != 0) || ((mainLineExStatus & 0x08) != 0) || ((mainLineExStatus & 0x010) != 0))
				Img += "_p";
			return Img;
		}

		private async Task<string> GetFormattedFlow(int? flowUnit, int decimalPlaces, double flow)
		{
			string flowUnitText = String.Empty;
			double dispFlow;

			if (flowUnit != null)
			{
				var unit = await ElreLioUtils.GetUnit(flowUnit.Value);
				if (unit != null)
					flowUnitText = unit.Abbreviation;
			}
			// The flow is stored in cubic metres per hour and converted into the project or meter
			// unit. Without a unit (no project loaded) it is shown as stored, and the unit
			// abbreviation is left empty if no unit is found.
			dispFlow = flowUnit == null ? flow : UnitBL.Convert(Unit.Units.CubicMeterPerHour, (Unit.Units)flowUnit, flow);
			// The decimal places choose the fixed-point format. For example, 2 places and flow
			// 3.456 with no unit gives "3.46 ", ending in a space.
			return String.Format("{0:F" + decimalPlaces.ToString() + "}", dispFlow) + " " + flowUnitText;
		}

		internal async Task PrepareAllData(MainLineLookupData mainLine, double? flow)
		{
			// With no project, the flow unit is null and zero decimal places are used.
			Project project = ProjectBL.GetProject();
			string flowText = String.Empty;

			if (flow != null)
				flowText = await GetFormattedFlow(project?.WaterFlowUnit, project?.WaterFlowDecimalPlaces ?? 0, flow.Value);
			// Only the status text is refreshed here; a null flow leaves the plain status wording.
			this.StatusText = GetStatusText(flowText, mainLine.Status, mainLine.Alarm);
		}

		internal async Task PrepareAllData(MainLine mainLine, List<IrrigationProgram> irrigationPrograms, 
			Dictionary<int, DigitalOutputLookupData> valves, Dictionary<int, MeterLookupData> meters,
			Dictionary<int, MeterLookupData> vmeters, Dictionary<int, FilterProgramLookupData> fps, FertFarm fertFarm)
		{
			// Main Valve from valves
			if (mainLine.MainValve != 0 && valves.ContainsKey(mainLine.MainValve))
			{
				this.MainValve = GetMainValve(mainLine, valves);
			}
			// StatusText
			string flowText = String.Empty;
			if (mainLine.MeterID > 0)
			{
				// Flow text is produced only for exactly MeterDI or VirtualMeter with a matching
				// entry. In every other case flowText stays empty and a running line shows the
				// plain run text.
				if ((mainLine.MeterType == (int)IccEntityType.MeterDI) && (meters?.ContainsKey(mainLine.MeterID) ?? false))
				{
					MeterLookupData meter = meters[mainLine.MeterID];
					flowText = await GetFormattedFlow(meter.FlowUnit, meter.DecimalPlaces, meter.Flow);
				}
				else if ((mainLine.MeterType == (int)IccEntityType.VirtualMeter) && (vmeters?.ContainsKey(mainLine.MeterID) ?? false))
				{
					MeterLookupData vmeter = vmeters[mainLine.MeterID];
					flowText = await GetFormattedFlow(vmeter.FlowUnit, vmeter.DecimalPlaces, vmeter.Flow);
				}
			}
			this.StatusText = GetStatusText(flowText, mainLine.Status, mainLine.Alarm);

			// Recomputed from the valves' status bits, replacing the ExStatus-based value set by
			// the constructor. Other statuses set on the valves are not taken into account.
			this.IsWatering = IsValvesInStatus(mainLine, valves, new List<DOValve.StatusBit>() { DOValve.StatusBit.ManualOpen, DOValve.StatusBit.ProgramOpen });
			this.HasManualOpen = IsValvesInStatus(mainLine, valves, new List<DOValve.StatusBit>() { DOValve.StatusBit.ManualOpen });
			// IsCanEdit and IsCanOperate share the cached authority. The first call queries the
			// user, and later calls reuse the stored level.
			this.CanEdit = IsCanEdit(mainLine);
			this.CanOperate = IsCanOperate(mainLine);
			this.CanClearAlarm = IsCanClearAlarm(mainLine);
			// Supervisors and users with the stop-forever right may stop a line forever.
			if (this.User != null && (this.User.User.Supervisor || this.User.User.CanStopLineForever))
				this.CanStopLineForever = true;
			else
				this.CanStopLineForever = false;
			this.defaultStopForever = false;

			// The user's setting of 1 turns the default on. A user setting of 0 defers to the
			// project's setting, and any other value leaves it off.
			if (this.User != null && this.User.User.StopLineDefault == 1)
			{
				this.defaultStopForever = true;
			}
			else if (this.User != null && this.User.User.StopLineDefault == 0 && ProjectBL.GetProject().StopLineDefault == 1)
			{
				this.defaultStopForever = true;
			}

			this.ActiveProgram = GetActiveProgram(mainLine, irrigationPrograms);
			// Recomputed after IsWatering has been updated from the valves.
			this.StatusImage = GetStatusImage(mainLine.ExStatus);

			// Meter
			if (mainLine.MeterID > 0)
			{
				MeterLookupData meterData = null;

				// Unlike the flow text above, any meter type other than MeterDI is looked up among
				// the virtual meters.
				if (mainLine.MeterType == (int)IccEntityType.MeterDI)
				{
					if (meters.ContainsKey(mainLine.MeterID))
						meterData = meters[mainLine.MeterID];
				}
				else
				{
					if (vmeters.ContainsKey(mainLine.MeterID))
						meterData = vmeters[mainLine.MeterID];
				}

				if (meterData != null)
					this.Meter = await SetMeter(mainLine, meterData, (IccEntityType)mainLine.MeterType);
			}

			// Also fills the per-valve operate map used by CanOperateValve.
			this.SetOutputs(mainLine, valves);
			this.FilterProgram = this.SetFilterProgram(mainLine, fps);

			// Without a fert farm, FertFarmEntity keeps its earlier value.
			if (fertFarm != null)
				this.SetFertFarm(fertFarm);
		}

		private void UpdateStatusFromMainLine(MainLine ml)
		{
			// Passes no flow, so a running line shows the plain run text. ExStatus bit 0x01 or
			// 0x02 counts as watering, and only 0x02 sets HasManualOpen.
			this.StatusText = GetStatusText(null, ml.Status, ml.Alarm);
			this.IsWatering = (ml.ExStatus & 0x02) != 0 || (ml.ExStatus & 0x01) != 0;
			this.HasManualOpen = (ml.ExStatus & 0x02) != 0;
			this.StatusImage = GetStatusImage(ml.ExStatus);
		}

		private void UpdateStatusFromMainLine(MainLineLookupData ml)
		{
			this.StatusText = GetStatusText(null, ml.Status, ml.Alarm);
			this.IsWatering = (ml.ExStatus & 0x02) != 0 || (ml.ExStatus & 0x01) != 0;
			this.HasManualOpen = (ml.ExStatus & 0x02) != 0;
			this.StatusImage = GetStatusImage(ml.ExStatus);
		}

		//	Meter
		public async Task<bool> SetOwner(MeterDI meter)
		{
			// A null meter clears Meter to an empty link and returns false; otherwise Meter
			// becomes the prepared meter's link and the method returns true.
			if (meter == null)
			{
				this.Meter = new ElementLinkModel();
				return false;
			}
			MeterModel mModel = new MeterModel(meter, this.FieldUnit, this.utcOffset);

			mModel.User = this.User;
			await mModel.PrepareAllData(false);
			this.Meter = mModel.GetEntityLink();
			return true;
		}

		public async Task<bool> SetOwner(VirtualMeter vmeter)
		{
			if (vmeter == null)
			{
				this.Meter = new ElementLinkModel();
				return false;
			}
			VirtualMeterModel vmModel = new VirtualMeterModel(vmeter, this.FieldUnit, this.utcOffset);

			vmModel.User = this.User;
			await vmModel.PrepareAllData(false);
			this.Meter = vmModel.GetEntityLink();
			return true;
		}

		private ElementLinkModel SetFilterProgram(MainLine ml, Dictionary<int, FilterProgramLookupData> filterPrograms)
		{
			// An empty link is returned when there is no dictionary, the id is 0, or the id is
			// missing from the dictionary.
			if (filterPrograms == null)
				return new ElementLinkModel();
			if (ml.FilterProgramID == 0)
				return new ElementLinkModel();
			if (!filterPrograms.ContainsKey(ml.FilterProgramID))
				return new ElementLinkModel();
			FilterProgramModel filterModel = new FilterProgramModel(filterPrograms[ml.FilterProgramID], this.FieldUnit, this.utcOffset);
			filterModel.User = User;
			return filterModel.GetEntityLink();
		}

		private async Task<ElementLinkModel> SetFilterProgram(MainLine ml, FilterProgramLookupData filterProgram)
		{
			if (filterProgram == null)
				return new ElementLinkModel();
			FilterProgramModel filterModel = new FilterProgramModel(filterProgram, this.FieldUnit, this.utcOffset);
			filterModel.User = User;
			filterModel.PrepareAllData();
			return filterModel.GetEntityLink();
		}

		private bool IsCanClearAlarm(MainLine mainLine)
		{
			// Checks the clear-alarm right at main-line level under the line's own field unit.
			return this.User.IsUserAuthorizedClearAlarm(mainLine.FieldUnitId, 0, IccEntityType.None, IccEntityType.MainLine, mainLine.Id);
		}

		public bool CanOperateValve(int valveId)
		{
			// Ids never recorded by SetOutputs return false.
			return this.CanOperateValveMap.ContainsKey(valveId) && this.CanOperateValveMap[valveId];
		}

		private bool IsCanOperate(MainLine mainLine)
		{
			// Once the authority is cached, later checks skip the user lookup, so changing User
			// afterwards does not affect them.
			if (this.authority != null)
				return this.authority >= (int)Role.AccessType.Operate;
			if (mainLine == null)
				return false;
			Role.AccessType acc = this.User.GetUserAuthority(
				Role.Authorities.MainLineDefAccess, mainLine.FieldUnitId, 0,
				IccEntityType.None, IccEntityType.MainLine, mainLine.Id);
			this.authority = (int)acc;
			if (acc >= Role.AccessType.Operate)
				return true;
			return false;
		}

		private bool IsCanEdit(MainLine mainLine)
		{
			if (this.authority != null)
				return this.authority >= (int)Role.AccessType.EditAll;
			if (mainLine == null)
				return false;
			Role.AccessType acc = this.User.GetUserAuthority(
				Role.Authorities.MainLineDefAccess, mainLine.FieldUnitId, 0,
				IccEntityType.None, IccEntityType.MainLine, mainLine.Id);
			this.authority = (int)acc;
			if (acc >= Role.AccessType.EditAll)
				return true;
			return false;
		}

		public ElementLinkModel GetEntityLink()
		{
			// Carries the status text, image and coordinates so a list or map can render the line.
			return new ElementLinkModel(this.Id, this.Name, this.Desc, this.StatusText, this.StatusImage, IccEntityType.MainLine, this.Latitude, this.Longitude);
		}

		public int Id
		{
			get; set;
		}

		public int EntityType
		{
			get { return (int)IccEntityType.MainLine; }
		}

		public string Name
		{
			get; set;
		}

		public string Desc
		{
			get; set;
		}

		public string StatusImage
		{
			get; set;
		}

		public bool IsAlarm
		{
			get; set;
		}

		public string FailureStr
		{
			get
			{
				// Recomputed from the field unit's faults on every read.
				return ElreLioUtils.AddFaults(String.Empty, FieldUnitBL.GetFaults(this.FieldUnit));
			}
		}
		public string StatusText
		{
			get; set;
		}

		public double? Longitude
		{
			get; set;
		}

		public double? Latitude
		{
			get; set;
		}

		/// <summary>
		/// Holds the value returned by GetSortedDatetime, while LastSampleStr holds the formatted
		/// display text; both are set only by the constructors.
		/// </summary>
		public string LastSample
		{
			get; private set;
		}

		public string LastUpdate
		{
			get; private set;
		}

		public string LastSampleStr
		{
			get; private set;
		}

		public string LastUpdateStr
		{
			get; private set;
		}

		public int AccessId
		{
			get; set;
		}

		//	Individual datas
		public ElementLinkModel Meter
		{
			get; set;
		}
		public List<ElementLinkModel> Programs
		{
			get; set;
		}
		public List<ElementLinkModel> Outputs
		{
			get; set;
		}

		public ElementLinkModel MainValve
		{
			get; set;
		}

		public bool MainValveStayOpen
		{
			get; set;
		}

		public bool SuspendFlowControlWhenFlushing
		{
			get; set;
		}

		public int UnopenTimeout
		{
			get; set;
		}

		public int LineFillTime
		{
			get; set;
		}

		public bool IsRun
		{
			get; set;
		}
		public bool IsStop
		{
			get; set;
		}

		public bool IsWatering
		{
			get; set;
		}
		public bool HasManualOpen
		{
			get; set;
		}

		public bool HasProgramOpen
		{
			get; set;
		}

		/// <summary>
		/// Stays null until IsCanEdit or IsCanOperate first queries the user's MainLineDefAccess
		/// level.
		/// </summary>
		private int? authority
		{
			get; set;
		}

		public bool CanOperate
		{
			get; set;
		}
		public bool CanClearAlarm
		{
			get; private set;
		}

		public bool CanEdit
		{
			get; set;
		}

		public bool MainValveOpenFirst
		{
			get; set;
		}

		public bool MainValveCloseFirst
		{
			get; set;
		}

		public int CentralFertMainLineId
		{
			get; set;
		}

		public bool IsCentralFert
		{
			get; set;
		}

		public UserModel User
		{
			get; set;
		}

		public ElementLinkModel ActiveProgram
		{
			get; set;
		}

		public List<ElementLinkModel> FertPumps
		{
			get; set;
		}


		public List<LookupData> InternalFlagsLookup
		{
			get; set;
		}


		public List<FilterProgramLookupData> FilterPrograms
		{
			get; set;
		}
		public ElementLinkModel FilterProgram
		{
			get; set;
		}

		public bool PendingClearAlarm
		{
			get; set;
		}

		public bool PendingRun
		{
			get; set;
		}

		public bool PendingStop
		{
			get; set;
		}

		public bool HasPending
		{
			get; set;
		}

		private void SetPendings(int pending)
		{
			// Each flag tests one request bit. For example, a value with only the RunMainLine bit
			// sets PendingRun and HasPending.
			this.PendingClearAlarm = (pending & (int)MainLine.MainLinePendingRequest.ClearMainLineAlarm) != 0;
			this.PendingRun = (pending & (int)MainLine.MainLinePendingRequest.RunMainLine) !=0;
			this.PendingStop = (pending & (int)MainLine.MainLinePendingRequest.StopMainLine) != 0;
			// Any nonzero value counts as pending, including bits that none of the three flags
			// test.
			this.HasPending = pending != 0;
		}

		public string BaseClass
		{
			get { return "mainline"; }
		}

		public bool CanSample
		{
			// Sampling follows the operate permission, so it stays false until PrepareAllData
			// runs.
			get { return CanOperate; }
		}

		public FieldUnit FieldUnit
		{
			get; internal set;
		}

		public ElementLinkModel FertFarmEntity
		{
			get; set;
		}

		public void SetFertFarm(FertFarm ff)
		{
			// Only the fert farm's link is kept.
			FertFarmModel ffModel = new FertFarmModel(ff, this.utcOffset);

			this.FertFarmEntity = ffModel.GetEntityLink();

		}

		public string LastStopDuration
		{
			get; set;
		}

		public string LastTestOpenDuration
		{
			get; set;
		}

		public bool CanStopLineForever
		{
			get; private set;
		}

		/// <summary>
		/// Stays false until the MainLine overload of PrepareAllData computes it.
		/// </summary>
		public bool DefaultStopForever {
			get {
				return defaultStopForever;
			}
		}

		/// <summary>
		/// Setting the location follows the edit permission.
		/// </summary>
		public bool CanSetLocation {
			get {
				return CanEdit;
			}
		}
	}
}
