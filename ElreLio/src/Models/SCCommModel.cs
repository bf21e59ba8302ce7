/*
 * Builds a display model for one communication module of a field unit from its lookup record. The
 * constructor turns slot, times and status into a name, formatted timestamps, status text, a
 * detailed tooltip and an image key, and copies the field unit's position. PrepareAllData then
 * resolves the user's access into CanOperate, so User has to be assigned before it runs. BuildIO
 * collects the module's input and output points from the supplied lookup lists into per-kind
 * dictionaries keyed by channel, each holding the point's entity link. GetEntityLink returns the
 * module's own link, labelled with rack and slot.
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
	public class SCCommModel : IEntity
	{
		#region Constructor
		/// <summary>
		/// A null module gives an empty shell with Id 0 and an empty Name; FieldUnit, utcOffset,
		/// times and status keep their defaults.
		/// </summary>
		public SCCommModel(IOModuleLookupData module, FieldUnit fu, int utcOffset)
		{
			if (module == null)
			{
				Id = 0;
				Name = string.Empty;
				return;
			}
			this.utcOffset = utcOffset;
			// FieldUnit must be set before GetImage runs below, because the image key checks the
			// field unit for a major issue.
			FieldUnit = fu;

			Name = GetName(fu.Name, (int)module.SlotIndex);
			Desc = string.Empty;
			Id = module.Id;
			Slot = (int)module.SlotIndex;
			Rack = module.RackIndex;
			LastSample = ElreLioUtils.GetSortedDatetime(module.LastSample, utcOffset);
			LastSampleStr = Utilities.GetFormattedDateTime(module.LastSample, utcOffset);
			LastUpdate = ElreLioUtils.GetSortedDatetime(module.LastUpdate, utcOffset);
			LastUpdateStr = Utilities.GetFormattedDateTime(module.LastUpdate, utcOffset);
			StatusText = GetStatusText(module);
			StatusImage = GetImage(module);
			DetailedStatus = GetDetailedStatus(module);
			Longitude = fu.Longitude;
			Latitude = fu.Latitude;
		}
		/// <summary>
		/// Slots above 3 map onto the second rack: slot 5 gives rack 2, slot 2, while slot 2 stays
		/// rack 1, slot 2. The rack in the name comes from this mapping, not from the module's
		/// RackIndex.
		/// </summary>
		private string GetName(string fieldUnitName, int slot)
		{
			int rack = 1;
			if (slot > 3)
			{
				slot -= 3;
				rack = 2;
			}
			return fieldUnitName + " " + string.Format(IccDictionary.SCComm_Details, rack, slot);
		}
		private string GetModuleType(IOModuleLookupData module)
		{
			IOModuleType moduleType = CacheData.Cache.GetModuleType(module.ModuleTypeId);
			if (moduleType == null)
				return string.Empty;
			return moduleType.Name;
		}
		/// <summary>
		/// The key starts as "scc_c", gains "_a" when the module status maps to an alarm status
		/// type, and gains "_p" when the field unit has a major issue, so both together give
		/// "scc_c_a_p".
		/// </summary>
		private string GetImage(IOModuleLookupData module)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("scc_");
			sb.Append("c");
			if (Utilities.IsStatusTypeAlarm(SCCommBL.GetAlarmStatusType(module.Status)))
				sb.Append("_a"); //alarm
			if (FieldUnitBL.HasMajorIssue(FieldUnit))
				sb.Append("_p"); //pulse
			return sb.ToString();
		}
		private string GetStatusText(IOModuleLookupData module)
		{
			return SCCommBL.GetAlarmStatusText(module.Status, false);
		}

		#endregion

		#region Authority
		/// <summary>
		/// Only CanOperate is filled here, and User must already be set because the first authority
		/// check calls into it.
		/// </summary>
		internal void PrepareAllData(IOModuleLookupData module)
		{
			CanOperate = IsCanOperate(module);
		}
		// Cacheing the authority for performance.
		private int? authority { get; set; }
		/// <summary>
		/// The first call with a non-null module asks User for the field-unit access level and
		/// stores it in authority. Later calls compare the stored level with Operate without asking
		/// again. A null module returns false and leaves the cache empty.
		/// </summary>
		private bool IsCanOperate(IOModuleLookupData module)
		{
			if (authority != null)
				return (authority.GetValueOrDefault() >= (int)Role.AccessType.Operate);
			if (module == null)
				return false;
			Role.AccessType userAccess = User.GetUserAuthority(Authorities.FieldUnitDefAccess, module.FieldUnitId, 0, 0, IccEntityType.All, module.FieldUnitId);
			authority = (int)userAccess;
			if (userAccess >= Role.AccessType.Operate)
				return true;
			return false;
		}
		private bool IsCanEdit(IOModuleLookupData module)
		{
			if (authority != null)
				return (authority.GetValueOrDefault() >= (int)Role.AccessType.EditAll);
			if (module == null)
				return false;
			Role.AccessType userAccess = User.GetUserAuthority(Authorities.FieldUnitDefAccess, module.FieldUnitId, 0, 0, IccEntityType.All, module.FieldUnitId);
			authority = (int)userAccess;
			if (userAccess >= Role.AccessType.EditAll)
				return true;
			return false;
		}
		#endregion

		#region IEntity
		public int Id { get; set; }

		public string Name { get; set; }

		public string Desc { get; set; }

		public string StatusImage { get; set; }

		public bool IsAlarm { get; set; }

		/// <summary>
		/// Recomputed from the field unit's current faults on every read rather than stored.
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

		public int Address { get; set; }

		public int Slot { get; set; }

		public int Rack { get; set; }

		public bool CanOperate { get; set; }
		public bool CanEdit { get; set; }
		public UserModel User { get; set; }

		/// <summary>
		/// Labels the link with the same rack and slot mapping as GetName but without the field
		/// unit name, so Slot 4 gives rack 2, slot 1.
		/// </summary>
		public ElementLinkModel GetEntityLink()
		{
			int slot = Slot;
			int rackIndex = 1;
			if (slot > 3)
			{
				slot -= 3;
				rackIndex = 2;
			}
			string str = string.Format(IccDictionary.SCComm_Details, rackIndex, slot);
			return new ElementLinkModel(Id, str, string.Empty, StatusText, StatusImage, IccEntityType.SCComm, Latitude, Longitude);
		}

		public string BaseClass
		{
			get { return "localmodule"; }
		}

		public bool CanSample
		{
			get { return CanOperate; }
		}

		public int EntityType
		{
			get { return (int)IccEntityType.SCComm; }
		}
		#endregion

		public string DetailedStatus { get; set; }
		/// <summary>
		/// Uses the status tooltip text, or the OK text when the tooltip is null or empty.
		/// </summary>
		private string GetDetailedStatus(IOModuleLookupData module)
		{
			string str = string.Empty;
			str = SCCommBL.GetAlarmStatusTooltip(module.Status);
			if (string.IsNullOrEmpty(str)) return SytarexDictionary.StatusOK;
			return str;
		}

		/// <summary>
		/// Passed unchanged by BuildIO to every point model it creates.
		/// </summary>
		private int utcOffset;
		public FieldUnit FieldUnit { get; internal set; }

		public bool CanSetLocation { get { return false; } }

		/// <summary>
		/// Channel-keyed entity links filled by BuildIO; plain, meter and sensor inputs all share
		/// DIs.
		/// </summary>
		public Dictionary<int, ElementLinkModel> DIs = new Dictionary<int, ElementLinkModel>();
		public Dictionary<int, ElementLinkModel> DOs = new Dictionary<int, ElementLinkModel>();
		public Dictionary<int, ElementLinkModel> AIs = new Dictionary<int, ElementLinkModel>();
		public Dictionary<int, ElementLinkModel> AOs = new Dictionary<int, ElementLinkModel>();
		/// <summary>
		/// For each non-null list, only items whose IOModuleId equals module.Id are taken, so
		/// module must not be null. A channel already present is left alone, so the first item
		/// wins: on the same channel a plain DI beats a meter, and a meter beats a sensor, because
		/// the lists are read in that order. Calling it again adds new channels without replacing
		/// existing ones.
		/// </summary>
		internal void BuildIO(IOModuleLookupData module, List<AI> aisLookup, List<AO> aosLookup, List<DI> disLookup, List<MeterDI> metersLookup, List<SensorDI> sensorsLookup, List<DOValve> dosLookup)
		{
			#region DIs
			if (disLookup != null)
			{
				foreach (DI item in disLookup)
				{
					if (item.IOModuleId == module.Id)
					{
						DigitalInputModel model = new DigitalInputModel(item, FieldUnit, utcOffset);
						if (!DIs.ContainsKey(item.IOModuleChannel))
							DIs.Add(item.IOModuleChannel, model.GetEntityLink());
					}
				}
			}
			#endregion
			#region MeterDIs
			if (metersLookup != null)
			{
				foreach (MeterDI item in metersLookup)
				{
					if (item.IOModuleId == module.Id)
					{
						MeterModel model = new MeterModel(item, FieldUnit, utcOffset);
						if (!DIs.ContainsKey(item.IOModuleChannel))
							DIs.Add(item.IOModuleChannel, model.GetEntityLink());
					}
				}
			}
			#endregion
			#region SensorDIs
			if (sensorsLookup != null)
			{
				foreach (SensorDI item in sensorsLookup)
				{
					if (item.IOModuleId == module.Id)
					{
						SensorModel model = new SensorModel(item, FieldUnit, utcOffset);
						if (!DIs.ContainsKey(item.IOModuleChannel))
							DIs.Add(item.IOModuleChannel, model.GetEntityLink());
					}
				}
			}
			#endregion
			#region DOs
			if (dosLookup != null)
			{
				foreach (DOValve item in dosLookup)
				{
					if (item.IOModuleId == module.Id)
					{
						DigitalOutputModel model = new DigitalOutputModel(item, FieldUnit, utcOffset);
						if (!DOs.ContainsKey(item.IOModuleChannel))
							DOs.Add(item.IOModuleChannel, model.GetEntityLink());
					}
				}
			}
			#endregion
			#region AIs
			if (aisLookup != null)
			{
				foreach (AI item in aisLookup)
				{
					if (item.IOModuleId == module.Id)
					{
						AnalogInputModel model = new AnalogInputModel(item, FieldUnit, utcOffset);
						if (!AIs.ContainsKey(item.IOModuleChannel))
							AIs.Add(item.IOModuleChannel, model.GetEntityLink());
					}
				}
			}
			#endregion
			#region AOs
			if (aosLookup != null)
			{
				foreach (AO item in aosLookup)
				{
					if (item.IOModuleId == module.Id)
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
