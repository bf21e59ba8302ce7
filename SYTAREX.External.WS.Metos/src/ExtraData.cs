/*
 * Groups two lookup lists to pass together; both stay null until a caller assigns them.
 */
using SYTAREX.Application;
using System.Collections.Generic;
using SYTAREX.Service.Interfaces.DataEntities;

namespace SYTAREX.External.WS.Metos
{
	public class ExtraData
	{
		public List<LookupData> FUsList { get; set; }
		public List<SensorLookupData> AIsList { get; set; }
	}
}
