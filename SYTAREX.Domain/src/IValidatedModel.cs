/*
 * Model that exposes its validation object and an integer ID through GetId.
 */
namespace SYTAREX.Domain
{
	public interface IValidatedModel
	{
		IValidation Validation { get; set; }

		int GetId();
	}
}
