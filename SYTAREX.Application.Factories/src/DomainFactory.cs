/*
 * Builds new domain entities with an empty description, a zero access id and a name from a
 * validation list. CreateDomain makes the object and awaits FillDefault before returning it.
 */
using System.Threading.Tasks;
using SYTAREX.Domain;
using SYTAREX.Application.Validation;
using SYTAREX.Resources;

namespace SYTAREX.Application.Factories
{

	[System.ComponentModel.Composition.Export]
	public class DomainFactory
	{
		public async Task<SYTAREX.Domain.Domain> CreateDomain(ValidationDomains validationList)
		{
			SYTAREX.Domain.Domain domain = new SYTAREX.Domain.Domain();
			await FillDefault(domain, validationList);
			return domain;
		}
		/// <summary>
		/// Unlike the other factories, this one fills Description before awaiting the unique name.
		/// </summary>
		public async Task FillDefault(SYTAREX.Domain.Domain domain, ValidationDomains validationList)
		{
			domain.Description = string.Empty;
			// The awaited name comes from the validation list, with the resource text as its
			// starting value.
			domain.Name = await validationList.GetNextEmptyValue("Name", SytarexDictionary.Factory_DomainName);
			// Set after the await, so a failed name lookup leaves AccessId untouched.
			domain.AccessId = 0;
		}
		public void CopyFromOther(SYTAREX.Domain.Domain source, SYTAREX.Domain.Domain target)
		{
		}
	}
}
