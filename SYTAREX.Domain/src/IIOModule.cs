/*
 * Status and timing data of an I/O module, tied to a field unit and a module type by ID.
 */
using System;

namespace SYTAREX.Domain
{
	public interface IIOModule
	{
		int Id { get; set; }
		int FieldUnitId { get; set; }
		int? Status { get; set; }
		DateTime? LastSample { get; set; }
		DateTime? LastUpdate { get; set; }
		int IOModuleTypeId { get; set; }
	}
}
