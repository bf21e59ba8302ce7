namespace SYTAREX.Common
{
    using System.Collections.Generic;

    /// <summary>
    /// Lookup Data Provider Interface
    /// </summary>
    public interface ILookupDataProvider
    {
        /// <summary>
        /// Updates the lookup data provider.
        /// </summary>
        void UpdateLookupDataProvider();

        /// <summary>
        /// Gets the lookup data.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="lookupDataType"></param>
        /// <returns></returns>
        List<ILookupData> GetLookupData(object entity, string lookupDataType);
    }
}
