/*
 * Links an element to a channel on an I/O module by its ID.
 */
namespace SYTAREX.Domain
{
	public interface IIOElement
	{
		byte? PhysicalConnectionType { get; set; }
		int IOModuleId { get; set; }
		int IOModuleChannel { get; set; }
	}
}
