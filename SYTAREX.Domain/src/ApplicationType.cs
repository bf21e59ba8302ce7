/*
 * Application type codes; explicit values start at 1, leaving 0 unnamed.
 */
namespace SYTAREX.Domain
{
	public enum ApplicationType
	{
		Aggriculture = 1,
		Turf = 2,
		WaterSourceribution = 3,
		WaterSupply = 4
	}
}
