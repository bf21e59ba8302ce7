namespace SYTAREX.UI.Controls
{
    /// <summary>
    /// Interface to handle commit edited and finish
    /// </summary>
	public interface IDataGridEditableColumn
	{
        /// <summary>
        /// Commit the edited item
        /// </summary>
		void CommitEdit();
	}
} 
