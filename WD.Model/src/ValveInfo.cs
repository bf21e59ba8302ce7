/*
 * Describes a valve as a JSON-bound data object: its area and flow figures, its last and next
 * request references, its colour, and the owner id that links it into FullInfo.
 */
using Newtonsoft.Json;

namespace WD.Model
{
	public class ValveInfo
	{
		[JsonConstructor]
		public ValveInfo()
		{
		}

		public int Id { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
		public double Area { get; set; }
		public double NominalFlow { get; set; }
		public double MaxFlow { get; set; }
		public int LastRequest { get; set; }
		public int NextRequest { get; set; }
		/// <summary>
		/// FullInfo.GetDistNode uses this as the key into MainLines, the first step from a valve up
		/// to its distribution node.
		/// </summary>
		public int OwnerId { get; set; }
		public ConsumerPointInfo ConsumerPoint { get; set; }
		public int Color { get; set; }
	}
}
