/*
 * Builds a view model of a net protect element in two stages. The constructor copies names, check
 * settings and counters, and decodes the Status bit field into alarm, warning,
 * communication-failure, active and OK flags. The status text and image are then picked from those
 * flags. PrepareAllData awaits the unit lookups and sums inlet and outlet quantities and flows
 * over the element's items, converted into the Project's units. Project and User are read there,
 * so they take effect only if assigned before it runs. The formatted properties compare those
 * totals, and the filtered ones hide a deviation when its direction's check is off or its
 * threshold is zero.
 */
using System;
using SYTAREX.Application;
using System.Collections.Generic;
using SYTAREX.Domain;
using SYTAREX.Common;
using SYTAREX.Resources;
using static SYTAREX.Domain.Role;
using ElreLio.AppLogic;
using System.Threading.Tasks;

namespace ElreLio.Models
{
	public class NetProtectModel : IEntity
	{
		private int utcOffset;

		public NetProtectModel()
		{
		}

		public NetProtectModel(NetProtect np, int utcOffset)
		{
			this.utcOffset = utcOffset;
			Name = np.Name;
			Desc = np.Description;
			Id = np.Id;
			AccessId = np.AccessId;

			PositiveFlowCheck = np.PositiveFlowCheck;
			PositiveFlowDeviationPercent = np.PositiveFlowDeviationPercent;
			NegativeFlowCheck = np.NegativeFlowCheck;
			NegativeFlowDeviationPercent = np.NegativeFlowDeviationPercent;
			PositiveQuantityCheck = np.PositiveQuantityCheck;
			PositiveQuantityDeviation = np.PositiveQuantityDeviation;
			NegativeQuantityCheck = np.NegativeQuantityCheck;
			NegativeQuantityDeviation = np.NegativeQuantityDeviation; 

			// The flags are computed before the status text and image, because GetStatusText and
			// GetStatusImage read these flags rather than only the raw Status.
			IsAlarm = GetIsAlarm(np);
			IsWarning = GetIsWarning(np);
			IsCommFail = GetIsCommFail(np);
			IsActive = GetIsActive(np);
			IsOK = GetIsOK(np);
			StatusText = GetStatusText(np);
			Longitude = null;
			Latitude = null;
			// No initializer has set User at this point, so authority comes out as None here;
			// PrepareAllData runs the lookup again.
			FindUserAuthority(np);

			LastCheckTime = GetLastCheckTime(np);
			RemainNumberOfChecks = np.RemainNumberOfChecks;
			NumberOfChecks = np.NumberOfChecks;
			StatusImage = GetStatusImage(np);
		}

		internal async Task PrepareAllData(NetProtect np)
		{
			WaterFlowUnit = await GetWaterFlowUnit(np);
			WaterUnit = await GetWaterUnit();
			TotalInletQuantity = await GetTotalInletQuantity(np);
			TotalOutletQuantity = await GetTotalOutletQuantity(np);
			TotalInletFlow = await GetTotalInletFlow(np);
			TotalOutletFlow = await GetTotalOutletFlow(np);
			// Runs again after the totals are computed, and FindUserAuthority now sees whatever
			// User was assigned after construction.
			StatusImage = GetStatusImage(np);
			FindUserAuthority(np);
		}

		public int Id { get; set; }

		public int EntityType { get { return (int)IccEntityType.NetProtect; } }


		public string Name { get; set; }


		public string Desc { get; set; }

		public string StatusImage { get; set; }

		private string GetStatusImage(NetProtect np)
		{
			// The order gives precedence: an inactive element shows the inactive image even when
			// alarm bits are set, alarm beats communication failure, and communication failure
			// beats warning.
			if (!IsActive)
			{
				return "np_na";
			}
			if (IsAlarm)
			{
				return "np_a";
			}
			if (IsCommFail)
			{
				return "np_cf";
			}
			if (IsWarning)
			{
				return "np_w";
			}
			return "np_ok";
		}

		public int AccessId { get; set; }

		public int RemainNumberOfChecks { get; set; }

		public int NumberOfChecks { get; set; }

		#region alarm atribute

		public bool IsAlarm { get; set; }

		private bool GetIsAlarm(NetProtect np)
		{
			if (np == null)
				return false;

			// Any one of these eight Status bits marks an alarm; for example, a Status of 34 (bits
			// 32 and 2) is an alarm.
			bool isAlarm = (((np.Status & 32) > 0) ||
							((np.Status & 128) > 0) ||
							((np.Status & 2) > 0) ||
							((np.Status & 8) > 0) ||
							((np.Status & 8192) > 0) ||
							((np.Status & 32768) > 0) ||
							((np.Status & 512) > 0) ||
							((np.Status & 2048) > 0));

			return isAlarm;
		}

		#endregion

		#region warning attribute

		public bool IsWarning { get; set; }

		private bool GetIsWarning(NetProtect np)
		{
			if (np == null)
				return false;

			// None of these eight bits is shared with the alarm test, so one Status value can set
			// both IsAlarm and IsWarning.
			return ((((np.Status & 16) > 0) ||
					((np.Status & 64) > 0) ||
					((np.Status & 1) > 0) ||
					((np.Status & 4) > 0) ||
					((np.Status & 4096) > 0) ||
					((np.Status & 16384) > 0) ||
					((np.Status & 256) > 0) ||
					((np.Status & 1024) > 0)));

		}

		/// <summary>
		/// Return true if network comm has failed.
		/// </summary>
		public bool IsCommFail { get; set; }

		private bool GetIsCommFail(NetProtect np)
		{
			if (np == null)
				return false;
			// Either of the two bits above all alarm and warning bits (0x10000 and 0x20000) counts
			// as a communication failure.
			if (((np.Status & 0x20000) > 0) || ((np.Status & 0x10000) > 0))
				return true;
			return false;

		}

		#endregion


		#region ignorewarning attribute

		public bool IsActive { get; set; }

		private bool GetIsActive(NetProtect np)
		{
			if (np == null)
				return false;

			return np.Active;
		}


		#endregion

		#region isOk attribute

		public bool IsOK { get; set; }

		private bool GetIsOK(NetProtect np)
		{
			if (np == null)
				return false;

			// OK only when no bit at all is set, including bits that no other check tests.
			return (np.Status == 0);
		}

		#endregion
		public string StatusText { get; set; }

		public double? Longitude { get; set; }
		public double? Latitude { get; set; }

		private string GetStatusText(NetProtect np)
		{
			if (np == null)
				return String.Empty;

			if (!IsActive) {
				return IccDictionary.NetProtectStatus_NotActive;
			}

			if (IsAlarm) {
				return IccDictionary.NetProtectStatus_Alarm;
			}


			// Alarm bits are checked before the communication bits, and 0x20000 is checked before
			// 0x10000, so each case picks its own text. The warning text is used only when none of
			// these apply.
			if ((np.Status & 0x20000) != 0) {
				return IccDictionary.NetProtectStatus_Alarm_CommFailure;
			}

			if ((np.Status & 0x10000) != 0) {
				return IccDictionary.NetProtectStatus_Warning_CommFailure;
			}

			if (IsWarning)
				return IccDictionary.NetProtectStatus_Warning;

			return SytarexDictionary.StatusOK;
		}

		public Unit WaterFlowUnit { get; set; }

		private async Task<Unit> GetWaterFlowUnit(NetProtect np)
		{
			// Returns null without a Project, and WaterFlowUnitStr turns that into an empty
			// string.
			if (Project != null)
				return await ElreLioUtils.GetUnit(Project.WaterFlowUnit);
			return null;
		}

		public string WaterFlowUnitStr {
			get {
				Unit wfu = WaterFlowUnit;
				if (wfu == null)
					return string.Empty;
				return wfu.Abbreviation;
			}
		}


		public Unit WaterUnit { get; set; }

		private async Task<Unit> GetWaterUnit()
		{
			if (Project != null)
				return await ElreLioUtils.GetUnit(Project.WaterQuantityUnit);
			return null;
		}

		public string WaterUnitStr {
			get
			{
				if (this.WaterUnit == null)
					return string.Empty;
				return this.WaterUnit.Abbreviation;
			}
		}

		public UserModel User { get; set; }

		private int? authority { get; set; }

		private AccessType FindUserAuthority(NetProtect np)
		{
			// Reset first, so a repeated call does not keep an earlier user's authority.
			authority = (int)AccessType.None;

			if (np == null || np.NetProtectUsers == null)
				return AccessType.None;

			if (User == null)
				return AccessType.None;

			// Supervisors get EditAll regardless of the per-user list. Otherwise the first entry
			// with the user's id wins, and no match leaves None.
			if (User.User.Supervisor) {
				authority = (int)AccessType.EditAll;
				return (AccessType)authority.Value;
			}

			foreach (NetProtectUser npu in np.NetProtectUsers) {
				if (npu.UserId == User.User.Id) {
					authority = npu.Authority;
					break;
				}
			}

			return (AccessType)authority.Value;
		}


		public bool CanOperate {
			// Compares the stored integer with AccessType values, so higher enum values must mean
			// more access. authority stays null until FindUserAuthority has run.
			get { return authority.Value >= (int)AccessType.Operate; }
		}

		public bool CanEdit {
			get { return authority.Value >= (int)AccessType.EditAll; }
		}

		public string VolumeSteps {
			get { 
				var dec = 0;
				if (Project != null)
					dec = Project.WaterVolumeDecimalPlaces;
				// Without a Project, zero decimal places are passed.
				return ElreLioUtils.GetStep(dec); 
			}
		}

		public double TotalInletQuantity { get; set; }

		private async Task<double> GetTotalInletQuantity(NetProtect np)
		{
			if (np == null || np.NetProtectItems == null || Project == null)
				return 0;

			double total = 0;
			// Item quantities are summed as liters, with a null quantity counting as 0. The total
			// is then converted once into the Project's quantity unit.
			foreach (NetProtectItem item in np.NetProtectItems) {
				if (item.IsInlet) {
					total += item.LastQuantity.GetValueOrDefault();
				}
			}

			var literUnit = await ElreLioUtils.GetUnit(Unit.Units.Liter);
			var destUnit = await ElreLioUtils.GetUnit(Project.WaterQuantityUnit);
			return UnitBL.Convert(literUnit, destUnit, total);
		}

		public double TotalOutletQuantity { get; set; }

		private async Task<double> GetTotalOutletQuantity(NetProtect np)
		{
			if (np == null || np.NetProtectItems == null || Project == null)
				return 0;

			double total = 0;
			foreach (NetProtectItem item in np.NetProtectItems) {
				// Same sum as the inlet total, but over the items not marked as inlet.
				if (!item.IsInlet) {
					total += item.LastQuantity.GetValueOrDefault();
				}
			}

			var literUnit = await ElreLioUtils.GetUnit(Unit.Units.Liter);
			var destUnit = await ElreLioUtils.GetUnit(Project.WaterQuantityUnit);
			return UnitBL.Convert(literUnit, destUnit, total);
		}

		public double TotalInletFlow { get; set; }

		private async Task<double> GetTotalInletFlow(NetProtect np)
		{
			if (np == null || np.NetProtectItems == null || Project == null)
				return 0;

			double total = 0.0;
			// Flows are summed as liters per second and converted into the Project's flow unit;
			// for example, inlets of 2 and 3 l/s give 5 l/s before conversion.
			foreach (NetProtectItem item in np.NetProtectItems) {
				if (item.IsInlet) {
					total += item.LastFlow.GetValueOrDefault();
				}
			}

			var literUnit = await ElreLioUtils.GetUnit(Unit.Units.LiterPerSecond);
			var destUnit = await ElreLioUtils.GetUnit(Project.WaterFlowUnit);
			return UnitBL.Convert(literUnit, destUnit, total);
		}

		public double TotalOutletFlow { get; set; }

		private async Task<double> GetTotalOutletFlow(NetProtect np)
		{
			if (np == null || np.NetProtectItems == null || Project == null)
				return 0.0;

			double total = 0;
			foreach (NetProtectItem item in np.NetProtectItems) {
				if (!item.IsInlet) {
					total += item.LastFlow.GetValueOrDefault();
				}
			}

			var literUnit = await ElreLioUtils.GetUnit(Unit.Units.LiterPerSecond);
			var destUnit = await ElreLioUtils.GetUnit(Project.WaterFlowUnit);
			return UnitBL.Convert(literUnit, destUnit, total);
		}

		public string FormattedTotalInletQuantity {
			// Reads Project directly, so these formatted getters need Project to be set.
			get { return Utilities.GetFormattedValue(TotalInletQuantity, Project.WaterVolumeDecimalPlaces, WaterUnitStr); }
		}

		public string FormattedTotalOutletQuantity {
			get { return Utilities.GetFormattedValue(TotalOutletQuantity, Project.WaterVolumeDecimalPlaces, WaterUnitStr); }
		}

		public string FormattedTotalInletFlow {
			get { return Utilities.GetFormattedValue(TotalInletFlow, Project.WaterFlowDecimalPlaces, WaterFlowUnitStr); }
		}

		public string FormattedTotalOutletFlow {
			get { return Utilities.GetFormattedValue(TotalOutletFlow, Project.WaterFlowDecimalPlaces, WaterFlowUnitStr); }
		}

		public string FormattedTotalPositiveQuantityDev {
			get {
				// Clamped at zero: inlet 5 and outlet 7 give -2, which is shown as 0.
				var delta = TotalInletQuantity - TotalOutletQuantity;
				if (delta < 0)
					delta = 0;
				return Utilities.GetFormattedValue(delta, Project.WaterVolumeDecimalPlaces, WaterUnitStr);
			}
		}

		public bool PositiveFlowCheck { get; set; }
		public double PositiveFlowDeviationPercent { get; set; }
		public bool PositiveQuantityCheck { get; set; }
		public double PositiveQuantityDeviation { get; set; }

		public bool NegativeQuantityCheck { get; set; }
		public double NegativeQuantityDeviation { get; set; }
		public bool NegativeFlowCheck { get; set; }
		public double NegativeFlowDeviationPercent { get; set; }

		public string FormattedFlowDev {
			get {

				var inletFlow = TotalInletFlow;
				var outletFlow = TotalOutletFlow;

				var flw = inletFlow - outletFlow;

				// A positive deviation (more in than out) is shown only when its check is enabled
				// and its percent is non-zero, and a negative one likewise; otherwise 0 is shown.
				if (flw > 0 && (!PositiveFlowCheck || PositiveFlowDeviationPercent == 0))
					flw = 0;

				if (flw < 0 && (!NegativeFlowCheck || NegativeFlowDeviationPercent == 0))
					flw = 0;

				return Utilities.GetFormattedValue(flw, this.Project.WaterFlowDecimalPlaces, this.WaterFlowUnitStr);
				
			}
		}

		public string FormattedPercentFlowDev {
			get {
				var inFlw = TotalInletFlow;
				var outFlw = TotalOutletFlow;

				var prcnt = 0;
				// The percent is relative to inlet flow and truncated by the int cast: inlet 3 and
				// outlet 2 give 33. With no inlet flow the percent stays 0.
				if (inFlw > 0)
					prcnt = (int)(((inFlw - outFlw) / inFlw) * 100);

				// The thresholds are tested with <= 0 here, where FormattedFlowDev tests == 0.
				if (prcnt < 0 && (!NegativeFlowCheck || NegativeFlowDeviationPercent <= 0))
					prcnt = 0;

				if (prcnt > 0 && (!PositiveFlowCheck || PositiveFlowDeviationPercent <= 0))
					prcnt = 0;

				return Utilities.GetFormattedValue(prcnt, 0, "%");
			}
		}

		public string FormattedQuantityDev {
			get {

				var inQnt = TotalInletQuantity;
				var outQnt = TotalOutletQuantity;

				var qnt = inQnt - outQnt;

				// Same rule as FormattedFlowDev, but using the quantity checks and their deviation
				// values.
				if (qnt > 0 && (!PositiveQuantityCheck || PositiveQuantityDeviation == 0))
					qnt = 0;

				if (qnt < 0 && (!NegativeQuantityCheck || NegativeQuantityDeviation == 0))
					qnt = 0;
				
				return Utilities.GetFormattedValue(qnt, this.Project.WaterVolumeDecimalPlaces, this.WaterUnitStr);
			}
		}

		public string FormattedPercentQuantityDev {
			get {
				var inFlw = TotalInletQuantity;
				var outFlw = TotalOutletQuantity;

				var prcnt = 0;
				// Percent of inlet quantity, truncated: inlet 10 and outlet 12 give -20, which is
				// kept only if the negative quantity check is on with a positive deviation.
				if (inFlw > 0)
					prcnt = (int)(((inFlw - outFlw) / inFlw) * 100);

				if (prcnt < 0 && (!NegativeQuantityCheck || NegativeQuantityDeviation <= 0))
					prcnt = 0;

				if (prcnt > 0 && (!PositiveQuantityCheck || PositiveQuantityDeviation <= 0))
					prcnt = 0;

				return Utilities.GetFormattedValue(prcnt, 0, "%");
			}
		}
		
		public string FormattedFlowDevNoFilter {
			get {

				var inletFlow = TotalInletFlow;
				var outletFlow = TotalOutletFlow;

				// The unfiltered difference, which may be negative, is formatted with 0 decimal
				// places instead of the Project's flow decimals.
				var flw = inletFlow - outletFlow;

				return Utilities.GetFormattedValue(flw, 0, this.WaterFlowUnitStr);

			}
		}

		public string FormattedPercentFlowDevNoFilter {
			get {
				var inFlw = TotalInletFlow;
				var outFlw = TotalOutletFlow;

				var prcnt = 0;
				// Same truncated percent as the filtered version, with no check settings applied.
				if (inFlw > 0)
					prcnt = (int)(((inFlw - outFlw) / inFlw) * 100);

				return Utilities.GetFormattedValue(prcnt, 0, "%");
			}
		}

		public string FormattedQuantityDevNoFilter {
			get {

				var inQnt = TotalInletQuantity;
				var outQnt = TotalOutletQuantity;

				var qnt = inQnt - outQnt;

				return Utilities.GetFormattedValue(qnt, this.Project.WaterVolumeDecimalPlaces, this.WaterUnitStr);
			}
		}

		public string FormattedPercentQuantityDevNoFilter {
			get {
				var inFlw = TotalInletQuantity;
				var outFlw = TotalOutletQuantity;

				var prcnt = 0;
				if (inFlw > 0)
					prcnt = (int)(((inFlw - outFlw) / inFlw) * 100);

				return Utilities.GetFormattedValue(prcnt, 0, "%");
			}
		}

		public Project Project { get; set; }

		public string LastCheckTime { get; set; }

		private string GetLastCheckTime(NetProtect np)
		{
			// Passes the element's last check time and the utcOffset given to the constructor to
			// ElreLioUtils.GetSortedDatetime.
			return ElreLioUtils.GetSortedDatetime(np.LastCheckTime, utcOffset);
		}

		public ElementLinkModel GetEntityLink()
		{
			return new ElementLinkModel(Id, Name, Desc, StatusText, StatusImage,
										(IccEntityType)EntityType, Latitude, Longitude);
		}

		public string BaseClass {
			get { return "netprotect"; }
		}

		public bool CanSample {
			// Sampling is allowed exactly when the user can operate the element.
			get { return CanOperate; }
		}

		public bool CanSetLocation { get { return false; } }
	}
}
