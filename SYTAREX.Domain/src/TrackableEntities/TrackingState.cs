using System;

namespace TrackableEntities
{
    /// <summary>
    /// Represents entity tracking state.
    /// </summary>
    [Serializable]
    public enum TrackingState
    {
        /// <summary>
        /// Entity is not tracked because it was retrieved from the database.
        /// </summary>
        Unchanged,
        /// <summary>
        /// Entity is tracked because changes were made to it; for example,
        /// it was added after being retrieved from the database.
        /// </summary>
        Added,
        /// <summary>
        /// Entity is tracked and changes were made to its values.
        /// </summary>
        Modified,
        /// <summary>
        /// Entity is marked for deletion.
        /// </summary>
        Deleted
    }
}
