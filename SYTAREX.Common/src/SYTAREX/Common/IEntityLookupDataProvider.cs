namespace SYTAREX.Common
{
    /// <summary>
    /// Entity Lookup Data Provider interface
    /// </summary>
    public interface IEntityLookupDataProvider
    {
        /// <summary>
        /// Gets or sets the data provider.
        /// </summary>
        /// <value>
        /// The data provider.
        /// </value>
        ILookupDataProvider DataProvider {get; set;}
    }
}
