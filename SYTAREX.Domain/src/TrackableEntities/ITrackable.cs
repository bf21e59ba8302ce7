using System.Collections.Generic;

namespace TrackableEntities
{
    /// <summary>
    /// Defines properties required to author updates to be applied to a 
    /// corresponding object on any service tier.
    /// </summary>
    public interface ITrackable
    {
        /// <summary>
        /// Gets or sets entity tracking state for change tracking.
        /// </summary>
        TrackingState TrackingState { get; set; }

        /// <summary>
        /// Gets or sets collection of modified entity property names to send
        /// for "patch" updates. The collection isn't used for other update types.
        /// </summary>
        List<string> ModifiedProperties { get; set; }

		/// <summary>
		/// Properties exlcuded of tracking because they are elements of parent collection or they where added 
		/// directly to parent collection. Elements to exclude could be foreign props that are only related in some specific context
		/// </summary>
		List<string> ExcludedProperties { get; set; }

		/// <summary>
		/// The parent properties that for (one to many)
		/// <para>In this way calculate the changes of parent property and move it to child element</para>
		/// </summary>
		List<string> ParentProperties { get; set; }

		/// <summary>
		/// Property references whose FK has been changed
		/// </summary>
		Dictionary<string, object> DeletedReferences { get; set; }
		/// <summary>
		/// Property references whose FK has been changed to update its FK
		/// </summary>
		Dictionary<string, object> DeletedReferencesKey { get; set; }

		/// <summary>
		/// Is in change tracking?
		/// </summary>
		bool InTracking { get; set; }
    }
}
