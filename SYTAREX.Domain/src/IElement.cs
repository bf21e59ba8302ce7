/*
 * Common contract for objects that carry a name and a description.
 */
namespace SYTAREX.Domain
{
	public interface IElement
	{
		string Name { get; set; }
		string Description { get; set; }
	}
}
