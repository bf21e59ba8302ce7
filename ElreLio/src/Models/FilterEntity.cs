/*
 * Holds the selected filter type and filter element, along with the lookup lists offered for each
 * choice.
 */
using SYTAREX.Application;
using SYTAREX.Domain;
using System.Collections.Generic;

namespace ElreLio.Models
{
	public class FilterEntity
	{
		public int FilterType { get; set; }
		public int FilterBy { get; set; }

		public List<LookupData> FilterTypes { get; set; }
		public List<LookupData> FilterByElements { get; set; }
	}
}
