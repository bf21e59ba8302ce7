/*
 * Builds a display model for a decoder from either a full decoder record or a module lookup
 * record. Each path turns the status bits into a short status text, a multi-line detailed status
 * and an image key, and formats timestamps with the caller's UTC offset. Only the full-record path
 * parses the diagnostics text for temperature, voltage, leak and the sample time. PrepareAllData,
 * LinkAdapter and BuildIO take the full record. PrepareAllData needs User set first and fills the
 * module type name and both permission flags from one cached authority lookup, while BuildIO and
 * LinkAdapter attach channel-keyed point links and the matching adapter link.
 */
using System.Collections.Generic;
using System.Text;
using SYTAREX.Application;
using SYTAREX.Common;
using SYTAREX.Domain;
using static SYTAREX.Domain.Role;
using SYTAREX.Resources;
using SYTAREX.Service.Interfaces.DataEntities;
using ElreLio.AppLogic;

namespace ElreLio.Models
{
	public class SrcDecModel : IEntity
	{
		#region Constructor
		/// <summary>
		/// Parsed diagnostics from the full decoder record; stays null for the lookup constructor
		/// or when parsing yields nothing.
		/// </summary>
		readonly SrcDecDiag diagInfo;
		/// <summary>
		/// A null decoder gives Id 0 and an empty Name, with everything else at defaults. FieldUnit
		/// is set before GetImage because the image key checks the field unit for a major issue.
		/// </summary>
		public SrcDecModel(SrcDec srcDec, FieldUnit fu, int utcOffset)
		{
			if (srcDec == null)
			{
				Id = 0;
				Name = string.Empty;
				return;
			}
			this.FieldUnit = fu;
			this.utcOffset = utcOffset;

			Name = srcDec.Name;
			Desc = srcDec.Description;
			Id = srcDec.Id;
			Address = srcDec.Address;
			LastUpdate = ElreLioUtils.GetSortedDatetime(srcDec.LastUpdate, this.utcOffset);
			LastUpdateStr = Utilities.GetFormattedDateTime(srcDec.LastUpdate, this.utcOffset);
			StatusText = GetStatusText(srcDec);
			StatusImage = GetImage(srcDec);
			DetailedStatus = GetDetailedStatus(srcDec);
			Longitude = srcDec.Longitude;
			Latitude = srcDec.Latitude;

			// When nothing is parsed, Temperature, Voltage, Leak and LastSample stay null.
			diagInfo = XmlHelper.DeserializeFromJson<SrcDecDiag>(srcDec.DiagInfo); // null or OK
			if (diagInfo != null)
			{
				// The ##0.0# pattern keeps one or two decimals: 23.456 gives "23.46 °C" and 5
				// gives "5.0 °C".
				Temperature = string.Format("{0:##0.0#} °C", diagInfo.Temperature);
				Voltage = string.Format("{0:##0.0#} Volt", diagInfo.Voltage);
				Leak = string.Format("{0:##0.0#} mA", diagInfo.Leak);
				// For the full record, the sample time comes from the diagnostics, not from the
				// decoder record itself.
				LastSample = ElreLioUtils.GetSortedDatetime(diagInfo.LastUpdate, this.utcOffset);
				LastSampleStr = Utilities.GetFormattedDateTime(diagInfo.LastUpdate, this.utcOffset);
			}
		}
		/// <summary>
		/// The lookup form has no diagnostics, so Temperature, Voltage and Leak stay null. Address
		/// takes the slot index, and the sample time comes straight from the record.
		/// </summary>
		public SrcDecModel(IOModuleLookupData srcDec, FieldUnit fu, int utcOffset)
		{
			if (srcDec == null)
			{
				Id = 0;
				Name = string.Empty;
				return;
			}
			this.FieldUnit = fu;
			this.utcOffset = utcOffset;

			Name = srcDec.Name;
			Desc = srcDec.Description;
			Id = srcDec.Id;
			Address = srcDec.SlotIndex;
			LastSample = ElreLioUtils.GetSortedDatetime(srcDec.LastSample, this.utcOffset);
			LastSampleStr = Utilities.GetFormattedDateTime(srcDec.LastSample, this.utcOffset);
			LastUpdate = ElreLioUtils.GetSortedDatetime(srcDec.LastUpdate, this.utcOffset);
			LastUpdateStr = Utilities.GetFormattedDateTime(srcDec.LastUpdate, this.utcOffset);
			StatusText = GetStatusText(srcDec);
			StatusImage = GetImage(srcDec);
			DetailedStatus = GetDetailedStatus(srcDec);
			Longitude = srcDec.Longitude;
			Latitude = srcDec.Latitude;
		}
		/// <summary>
		/// A null status is treated as 0.
		/// </summary>
		private string GetImage(SrcDec dec)
		{
			return GetImage(dec.Status ?? 0);
		}
		private string GetImage(IOModuleLookupData srcDec)
		{
			return GetImage(srcDec.Status);
		}
		/// <summary>
		/// The key is "dec_" plus "o" when bit 0x40000000 is set or "c" otherwise. It then gains
		/// "_a" for a communication or hardware failure and "_p" when the field unit has a major
		/// issue, so an open, failed decoder on such a field unit gives "dec_o_a_p".
		/// </summary>
		private string GetImage(int status)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("dec_");
			if ((status & 0x40000000) != 0)
				sb.Append("o"); //open
			else
				sb.Append("c");//closed
			if (ScorpioBL.HasCommFailure(status) || ScorpioBL.HasHWFailure(status))
				sb.Append("_a"); //alarm
			if (FieldUnitBL.HasMajorIssue(FieldUnit))
				sb.Append("_p"); //pulse
			return sb.ToString();
		}
		private string GetStatusText(SrcDec xr)
		{
			return GetStatusText(xr.Status ?? 0, false);
		}
		/// <summary>
		/// Falls back to HWStatus only when the primary status is exactly 0 and both
		/// InternalNumber2 and HWStatus are positive. Any non-zero primary status is used as it is.
		/// </summary>
		private string GetStatusText(IOModuleLookupData xr)
		{
			int status = xr.Status;
			// For SEC-V and Liton adapter, the primary status is Communication failure and the issue is in secondary
			if (status == 0 && xr.InternalNumber2 > 0 && xr.HWStatus > 0)
			{
				status = xr.HWStatus;
				return GetStatusText(status, true); // Secondary status
			}
			else
				return GetStatusText(status, false); // Ok if primary status is ok
		}
		/// <summary>
		/// A communication failure wins over a hardware failure when both are flagged; with
		/// neither, the text is empty.
		/// </summary>
		private string GetStatusText(int status, bool secondary)
		{
			if (ScorpioBL.HasCommFailure(status))
				return IccDictionary.CommFail;
			if (ScorpioBL.HasHWFailure(status))
				return IccDictionary.HardwareFailure;
			return string.Empty;
		}

		#endregion

		// Cacheing the authority for performance.
		private int? authority { get; set; }

		/// <summary>
		/// IsCanOperate runs first and fills the authority cache, so IsCanEdit reuses that level
		/// and User is asked at most once. User must be set before this call.
		/// </summary>
		internal void PrepareAllData(SrcDec xr)
		{
			ModuleType = GetModuleType(xr);
			CanOperate = IsCanOperate(xr);
			CanEdit = IsCanEdit(xr);
		}
		/// <summary>
		/// A null record returns false without caching, so a later call with a record still queries
		/// User.
		/// </summary>
		private bool IsCanOperate(SrcDec xr)
		{
			if (authority != null)
				return (authority.GetValueOrDefault() >= (int)Role.AccessType.Operate);
			if (xr == null)
				return false;
			Role.AccessType userAccess = User.GetUserAuthority(Authorities.FieldUnitDefAccess, xr.FieldUnitId, 0, 0, IccEntityType.All, xr.FieldUnitId);
			authority = (int)userAccess;
			if (userAccess >= Role.AccessType.Operate)
				return true;
			return false;
		}
		/// <summary>
		/// Shares the cache with IsCanOperate but compares against EditAll. The two flags therefore
		/// differ whenever the stored level passes one threshold and not the other.
		/// </summary>
		private bool IsCanEdit(SrcDec xr)
		{
			if (authority != null)
				return (authority.GetValueOrDefault() >= (int)Role.AccessType.EditAll);
			if (xr == null)
				return false;
			Role.AccessType userAccess = User.GetUserAuthority(Authorities.FieldUnitDefAccess, xr.FieldUnitId, 0, 0, IccEntityType.All, xr.FieldUnitId);
			authority = (int)userAccess;
			if (userAccess >= Role.AccessType.EditAll)
				return true;
			return false;
		}

		#region IEntity
		public int Id { get; set; }

		public string Name { get; set; }

		public string Desc { get; set; }

		public string StatusImage { get; set; }

		public bool IsAlarm { get; set; }

		/// <summary>
		/// Recomputed from the field unit's faults on every read.
		/// </summary>
		public string FailureStr
		{
			get
			{
				return ElreLioUtils.AddFaults(string.Empty, FieldUnitBL.GetFaults(FieldUnit));
			}
		}

		public string StatusText { get; set; }

		public double? Longitude { get; set; }

		public double? Latitude { get; set; }

		public string LastSample { get; private set; }

		public string LastUpdate { get; private set; }

		public string LastSampleStr { get; private set; }

		public string LastUpdateStr { get; private set; }

		public int AccessId { get; set; }

		public long Address { get; set; }

		public bool CanOperate { get; set; }
		public bool CanEdit { get; set; }
		public string DownloadStage { get; set; }
		public string UploadStage { get; set; }
		public UserModel User { get; set; }

		public ElementLinkModel GetEntityLink()
		{
			return new ElementLinkModel(Id, Name, Desc, StatusText, StatusImage, IccEntityType.SrcDec, Latitude, Longitude);
		}

		public string BaseClass
		{
			get { return "dec"; }
		}

		public bool CanSample
		{
			get { return CanOperate; }
		}

		public int EntityType
		{
			get { return (int)IccEntityType.SrcDec; }
		}
		/// <summary>
		/// Returns the cached type name for the record's IOModuleTypeId, or an empty string when
		/// the cache has no such type.
		/// </summary>
		private string GetModuleType(SrcDec decoder)
		{
			int moduleTypeId = decoder.IOModuleTypeId;
			IOModuleType adapterType = CacheData.Cache.GetModuleType(moduleTypeId);
			if (adapterType == null)
				return string.Empty;
			return adapterType.Name;
		}
		public string ModuleType { get; set; }
		#endregion

		public string DetailedStatus { get; set; }
		private string GetDetailedStatus(SrcDec dec)
		{
			uint status = (uint)(dec.Status ?? 0);
			return GetDetailedStatus(status);
		}
		private string GetDetailedStatus(IOModuleLookupData dec)
		{
			uint status = (uint)dec.Status;
			return GetDetailedStatus(status);
		}
		/// <summary>
		/// Each set bit adds its message in the fixed order shown, with a newline before every
		/// message after the first. For example, CommFailure plus DCFailure gives the adapter
		/// communication text, a newline, then the DC failure text. When no listed bit is set, the
		/// OK text is returned.
		/// </summary>
		private string GetDetailedStatus(uint status)
		{
			string str = string.Empty;
			if ((status & (uint)SrcDec.StatusBits.CommFailure) > 0) str += (!string.IsNullOrWhiteSpace(str) ? System.Environment.NewLine : string.Empty) + SytarexDictionary.SrcDecAdapterCommFailure;
			if ((status & (uint)SrcDec.StatusBits.OwnerCommFail) > 0) str += (!string.IsNullOrWhiteSpace(str) ? System.Environment.NewLine : string.Empty) + IccDictionary.VelvetroDef_Failure_CommFailure;
			if ((status & (uint)SrcDec.StatusBits.ACFailure) > 0) str += (!string.IsNullOrWhiteSpace(str) ? System.Environment.NewLine : string.Empty) + IccDictionary.VelvetroDef_Failure_ACFailure;
			if ((status & (uint)Scorpio.StatusBits.BatteryLow) > 0) str += (!string.IsNullOrWhiteSpace(str) ? System.Environment.NewLine : string.Empty) + IccDictionary.VelvetroDef_Failure_BatteryLow;
			if ((status & (uint)SrcDec.StatusBits.DCFailure) > 0) str += (!string.IsNullOrWhiteSpace(str) ? System.Environment.NewLine : string.Empty) + IccDictionary.VelvetroDef_Failure_DCFailure;
			if ((status & (uint)SrcDec.StatusBits.OverCurrent) > 0) str += (!string.IsNullOrWhiteSpace(str) ? System.Environment.NewLine : string.Empty) + IccDictionary.VelvetroDef_Failure_OverCurrent;
			if ((status & (uint)SrcDec.StatusBits.VSOLNotValid) > 0) str += (!string.IsNullOrWhiteSpace(str) ? System.Environment.NewLine : string.Empty) + IccDictionary.VelvetroDef_Failure_VSOLNotValid;
			if (string.IsNullOrEmpty(str)) return SytarexDictionary.StatusOK;
			return str;
		}

		public FieldUnit FieldUnit { get; internal set; }
		private int utcOffset;

		public ElementLinkModel AdapterLink { get; private set; }

		/// <summary>
		/// Follows CanEdit, so it stays false until PrepareAllData has run.
		/// </summary>
		public bool CanSetLocation { get { return CanEdit; } }


		public string Temperature { get; private set; }
		public string Voltage { get; private set; }

		/// <summary>
		/// Get-only, so it can be assigned only in a constructor, and only the full-record
		/// constructor does so.
		/// </summary>
		public string Leak { get; }
		/// <summary>
		/// Channel-keyed point links filled by BuildIO; plain, meter and sensor inputs share DIs.
		/// </summary>
		public Dictionary<int, ElementLinkModel> DIs = new Dictionary<int, ElementLinkModel>();
		public Dictionary<int, ElementLinkModel> DOs = new Dictionary<int, ElementLinkModel>();
		public Dictionary<int, ElementLinkModel> AIs = new Dictionary<int, ElementLinkModel>();
		public Dictionary<int, ElementLinkModel> AOs = new Dictionary<int, ElementLinkModel>();
		/// <summary>
		/// Builds the adapter link only when this adapter's Id equals the decoder's AdapterId. A
		/// null or non-matching adapter leaves AdapterLink unchanged, so calling it with each
		/// adapter in turn sets it from the match. dec must not be null.
		/// </summary>
		internal void LinkAdapter(SrcDec dec, SrcDecAdapter adapter)
		{
			if (adapter == null) return;
			if (adapter.Id == dec.AdapterId)
			{
				SrcDecAdapterModel model = new SrcDecAdapterModel(adapter, FieldUnit, this.utcOffset);
				AdapterLink = model.GetEntityLink();
			}
		}

		/// <summary>
		/// Matches items to this decoder by comparing IOModuleId with dec.Id and skips null lists.
		/// The first item on a channel wins, so in DIs a plain DI takes precedence over a meter or
		/// sensor on the same channel, and repeated calls only add new channels.
		/// </summary>
		internal void BuildIO(SrcDec dec, List<AI> ais, List<AO> aos, List<DI> dis, List<MeterDI> meters, List<SensorDI> sensors, List<DOValve> dos)
		{
			#region DIs
			if (dis != null)
			{
				foreach (DI item in dis)
				{
					if (item.IOModuleId == dec.Id)
					{
						DigitalInputModel model = new DigitalInputModel(item, FieldUnit, utcOffset);
						if (!DIs.ContainsKey(item.IOModuleChannel))
							DIs.Add(item.IOModuleChannel, model.GetEntityLink());
					}
				}
			}
			#endregion
			#region MeterDIs
			if (meters != null)
			{
				foreach (MeterDI item in meters)
				{
					if (item.IOModuleId == dec.Id)
					{
						MeterModel model = new MeterModel(item, FieldUnit, utcOffset);
						if (!DIs.ContainsKey(item.IOModuleChannel))
							DIs.Add(item.IOModuleChannel, model.GetEntityLink());
					}
				}
			}
			#endregion
			#region SensorDIs
			if (sensors != null)
			{
				foreach (SensorDI item in sensors)
				{
					if (item.IOModuleId == dec.Id)
					{
						SensorModel model = new SensorModel(item, FieldUnit, utcOffset);
						if (!DIs.ContainsKey(item.IOModuleChannel))
							DIs.Add(item.IOModuleChannel, model.GetEntityLink());
					}
				}
			}
			#endregion
			#region DOs
			if (dos != null)
			{
				foreach (DOValve item in dos)
				{
					if (item.IOModuleId == dec.Id)
					{
						DigitalOutputModel model = new DigitalOutputModel(item, FieldUnit, utcOffset);
						if (!DOs.ContainsKey(item.IOModuleChannel))
							DOs.Add(item.IOModuleChannel, model.GetEntityLink());
					}
				}
			}
			#endregion
			#region AIs
			if (ais != null)
			{
				foreach (AI item in ais)
				{
					if (item.IOModuleId == dec.Id)
					{
						AnalogInputModel model = new AnalogInputModel(item, FieldUnit, utcOffset);
						if (!AIs.ContainsKey(item.IOModuleChannel))
							AIs.Add(item.IOModuleChannel, model.GetEntityLink());
					}
				}
			}
			#endregion
			#region AOs
			if (aos != null)
			{
				foreach (AO item in aos)
				{
					if (item.IOModuleId == dec.Id)
					{
						AnalogOutputModel model = new AnalogOutputModel(item, FieldUnit, utcOffset);
						if (!AOs.ContainsKey(item.IOModuleChannel))
							AOs.Add(item.IOModuleChannel, model.GetEntityLink());
					}
				}
			}
			#endregion
		}
	}
}
