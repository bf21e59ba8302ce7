/*
 * Map position and zoom for GIS elements; each may be unset.
 */
namespace SYTAREX.Domain
{
	public interface IGISElement
	{
		double? Latitude { get; set; }
		double? Longitude { get; set; }
		double? Zoom { get; set; }
	}
}
