/*
 * Describes a measurement unit as a JSON-bound data object. FullInfo.GetUnitName shows its
 * Abbraviation.
 */
using Newtonsoft.Json;

namespace WD.Model
{
	public class UnitInfo
	{
		[JsonConstructor]
		public UnitInfo()
		{
		}

		public int Id { get; set; }
		public string Name { get; set; }
		public string Abbraviation { get; set; }
		public double span { get; set; }
		public double zero { get; set; }
	}
}
