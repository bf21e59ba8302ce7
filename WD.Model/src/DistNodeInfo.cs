/*
 * Describes a distribution node as a JSON-bound data object whose OwnerId is the key FullInfo uses
 * to find its water source.
 */
using Newtonsoft.Json;

namespace WD.Model
{
	public class DistNodeInfo
	{
		[JsonConstructor]
		public DistNodeInfo()
		{
		}

		public int Id { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
		/// <summary>
		/// Holds a 14-digit UTC string that FullInfo.GetDisabled checks when the consumer point has
		/// none of its own.
		/// </summary>
		public string Disable { get; set; }
		public MainLineInfo MainLine { get; set; }
		public double MaxFlow { get; set; }
		public int OwnerId { get; set; }
	}
}
