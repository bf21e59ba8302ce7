/*
 * Holds a snapshot of the water network as id-keyed dictionaries and resolves relationships
 * between them. A valve is walked up through its main line and consumer point to a distribution
 * node, then to a water source, then to a water association. Each step uses the OwnerId of the
 * level below as the key into the next dictionary. GetDisabled walks the same consumer point,
 * distribution node and water source chain to find the nearest disable time.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace WD.Model
{
	public class FullInfo
	{
		/// <summary>
		/// Each map is keyed by entity id. Apart from Valves, the lookups below assume every
		/// dictionary is non-null.
		/// </summary>
		public Dictionary<int, ConsumerPointInfo> ConsumerPoints;
		public Dictionary<int, DistNodeInfo> DistNodes;
		public Dictionary<int, WaterSourceInfo> WaterSources;
		public Dictionary<int, WaterAssocInfo> WaterAssocs;
		public Dictionary<int, ValveInfo> Valves;
		public Dictionary<int, MainLineInfo> MainLines;
		public Dictionary<int, UnitInfo> Units;
		public Dictionary<int, RequestInfo> Requests;

		[JsonConstructor]
		public FullInfo()
		{
		}

		/// <summary>
		/// Returns null whenever any link from the valve to its water source is missing, or when
		/// the source's owner is not in WaterAssocs.
		/// </summary>
		public WaterAssocInfo GetValveWaterAssoc(int valveId)
		{
			WaterSourceInfo wsInfo = GetValveWaterSource(valveId);
			if (wsInfo == null)
				return null;

			if (WaterAssocs.ContainsKey(wsInfo.OwnerId))
				return WaterAssocs[wsInfo.OwnerId];
			return null;
		}

		public WaterSourceInfo GetValveWaterSource(int valveId)
		{
			DistNodeInfo dnInfo = GetDistNode(valveId);
			if (dnInfo == null)
				return null;
			if (WaterSources.ContainsKey(dnInfo.OwnerId))
				return WaterSources[dnInfo.OwnerId];
			return null;
		}

		/// <summary>
		/// The main line counts only when WDOwnerType equals WDConsumerPoint (112) and its
		/// WDOwnerId is a known consumer point. A main line owned by any other entity type gives
		/// null.
		/// </summary>
		public DistNodeInfo GetDistNode(int valveId)
		{
			if (Valves != null && Valves.ContainsKey(valveId))
			{
				ValveInfo vInfo = Valves[valveId];
				if (MainLines.ContainsKey(vInfo.OwnerId))
				{
					MainLineInfo mlInfo = MainLines[vInfo.OwnerId];
					if (ConsumerPoints.ContainsKey(mlInfo.WDOwnerId) && mlInfo.WDOwnerType == (int)IccEntityTypes.WDConsumerPoint)
					{
						ConsumerPointInfo cpInfo = ConsumerPoints[mlInfo.WDOwnerId];
						if (DistNodes.ContainsKey(cpInfo.OwnerId))
							return DistNodes[cpInfo.OwnerId];
					}
				}
			}
			return null;
		}

		/// <summary>
		/// An unknown unit id gives the literal text "Error -1" instead of throwing.
		/// </summary>
		public string GetUnitName(int unit)
		{
			if (!Units.ContainsKey(unit))
				return "Error -1";
			return Units[unit].Abbraviation;
		}

		/// <summary>
		/// Returns the first non-empty Disable found on the consumer point, then its distribution
		/// node, then that node's water source, each parsed as UTC. Once a level has a non-empty
		/// value, its parse result is final, even if it is null because the text was malformed.
		/// </summary>
		public DateTime? GetDisabled(ConsumerPointInfo cpInfo)
		{
			if (cpInfo != null)
			{
				if (!String.IsNullOrEmpty(cpInfo.Disable))
					return Common.GetDateTime(cpInfo.Disable, true);
				else
				{
					if (DistNodes.ContainsKey(cpInfo.OwnerId))
					{
						DistNodeInfo dInfo = DistNodes[cpInfo.OwnerId];
						if (!String.IsNullOrEmpty(dInfo.Disable))
							return Common.GetDateTime(dInfo.Disable, true);
						else
						{
							if (WaterSources.ContainsKey(dInfo.OwnerId) && !String.IsNullOrEmpty(WaterSources[dInfo.OwnerId].Disable))
							{
								WaterSourceInfo wsInfo = WaterSources[dInfo.OwnerId];
								if (!String.IsNullOrEmpty(wsInfo.Disable))
									return Common.GetDateTime(wsInfo.Disable, true);
							}
						}
					}
				}
			}
			return null;
		}

	}
}
