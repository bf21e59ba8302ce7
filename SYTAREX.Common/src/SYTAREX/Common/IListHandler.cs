namespace SYTAREX.Common
{
    /// <summary>
    /// List Handler interface
    /// </summary>
    public interface IListHandler
    {
        ///<summary>
        /// Gets or sets the row index.
        /// </summary>
        /// <value>
        /// The row index.
        /// </value>
        int RowIndex {get; set;}

        /// <summary>
        /// Gets or sets a value indicating whether [use specidic back ground].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [use specidic back ground]; otherwise, <c>false</c>.
        /// </value>
        bool UseSpecidicBackGround {get; set;}

        /// <summary>
        /// Gets or sets the background.
        /// </summary>
        /// <value>
        /// The background.
        /// </value>
        uint Background {get; set;}
    }
}
