/*
 * Describes a main line as a JSON-bound data object: its identity, its owner as an id and type
 * pair, and whether it is stopped.
 */
using Newtonsoft.Json;

namespace WD.Model
{
	public class MainLineInfo
	{
		[JsonConstructor]
		public MainLineInfo()
		{
		}

		public int Id { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
		/// <summary>
		/// FullInfo reads this id as a consumer point id only when WDOwnerType equals
		/// IccEntityTypes.WDConsumerPoint.
		/// </summary>
		public int WDOwnerId { get; set; }
		public int WDOwnerType { get; set; }
		public bool InStop { get; set; }

		public enum MainLineStatuses {
			Run = 1,
			Stop = 2
		}
	}
}
