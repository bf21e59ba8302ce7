namespace System.Windows.Controls
{
    /// <summary>
    /// Defines the propertygrid sort options.
    /// </summary>
    public enum PropertySort
    {
        /// <summary>
        /// NoSort has value 0, so a default-initialised value applies no sorting.
        /// </summary>
        NoSort,
        Alphabetical,
        Categorized,
        CategorizedAlphabetical,
    }
}
