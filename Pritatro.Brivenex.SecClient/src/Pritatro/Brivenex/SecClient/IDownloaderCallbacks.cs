using System.Collections.Generic;

namespace Pritatro.Brivenex.SecClient
{
    /// <summary>
    /// Callbacks the security client uses while user files are downloaded to field units, to map
    /// between authentication sites and common repeater sites.
    /// </summary>
    public interface IDownloaderCallbacks
    {
        /// <summary>
        /// gets list of all authentication sites
        /// </summary>
        System.Collections.Generic.IEnumerable<int> AllSites
        {
            get;
        }
        /// <summary>
        /// Gets user authentication sites based on common repeater site IDs
        /// For redundant sites, there will be two authentication sites. For regular
        /// sites one auth side per common repeater site ID.
        /// </summary>
        /// <param name="commonIDs">IDs of repeater sites</param>
        /// <returns>List of IDs of authentication sites</returns>
        System.Collections.Generic.IEnumerable<int> GetAllAuthServerIDs(System.Collections.Generic.IEnumerable<int> commonIDs);
        /// <summary>
        /// Tells if the given authentication site ID belongs to redundant site
        /// </summary>
        bool IsRedundant(int siteID, out int primaryID, out int secondaryID);
        /// <summary>
        /// Converts auth site ID to common siteid
        /// </summary>
        int GetCommonSiteId(int siteID);
        /// <summary>
        /// Marks the users file of the given authentication site as needing a download.
        /// </summary>
        void SetUsersNeedsDownload(int siteID);
        /// <summary>
        /// Version of the target unit type, for callers whose behaviour depends on it.
        /// </summary>
        int TboxVersion { get; }
    }
}
