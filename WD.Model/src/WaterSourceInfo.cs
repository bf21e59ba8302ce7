/*
 * Describes a water source as a JSON-bound data object, including its water type's name, price and
 * currency.
 */
using Newtonsoft.Json;

namespace WD.Model
{
	public class WaterSourceInfo
	{
		[JsonConstructor]
		public WaterSourceInfo()
		{
		}

		public int Id { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
		/// <summary>
		/// The last level FullInfo.GetDisabled checks, read as a 14-digit UTC string.
		/// </summary>
		public string Disable { get; set; }
		public MainLineInfo MainLine { get; set; }
		/// <summary>
		/// FullInfo uses this as the key into WaterAssocs.
		/// </summary>
		public int OwnerId { get; set; }
		public string WaterTypeName { get; set; }

		/// <summary>
		/// Nullable, so a source with no price can be told apart from a price of zero.
		/// </summary>
		public double? WaterTypePrice { get; set; }
		public string WaterTypeCoin { get; set; }
		public int PriceDecialPoint { get; set; }
	}
}
