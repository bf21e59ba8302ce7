/*
 * Validation contract that holds a model, runs an asynchronous check, and exposes errors as string
 * lists keyed by string, plus a string-to-string translation map.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SYTAREX.Domain
{
	public interface IValidation
	{
		Task CheckValidity();
		Dictionary<string, List<string>> ErrorValidationList { get; }
		Dictionary<string, string> PropertyTranslation { get; }
		IValidatedModel Model { get; }

		Task SetModel(IValidatedModel model, bool withCheck = true);
		bool IsValid { get; }
		string GetPropertyName(string property);
	}
}
