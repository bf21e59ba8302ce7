/*
 * Describes a water association as a JSON-bound data object: the unit codes and decimal-digit
 * counts for flow, volume, area and price, plus ongoing-week limits. Its Id is the key that
 * FullInfo.GetValveWaterAssoc looks up through a water source's OwnerId.
 */
using Newtonsoft.Json;

namespace WD.Model
{
	public class WaterAssocInfo
	{
		[JsonConstructor]
		public WaterAssocInfo()
		{
		}

		public int Id { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
		public int FlowUnit { get; set; }
		public int FlowDecimalDigitis { get; set; }
		public int WaterVolumeUnit { get; set; }
		public int WaterVolumeDecimalDigits { get; set; }
		public int AreaUnit { get; set; }
		public int AreaUnitDecimalDigits { get; set; }
		public int PriceUnitDecimalDigits { get; set; }
		public int OngoingWeekMax { get; set; }
		public int OngoingWeekDefault { get; set; }
		public int UserId { get; set; }
	}
}
