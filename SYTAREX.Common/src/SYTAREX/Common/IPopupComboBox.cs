namespace SYTAREX.Common
{
    /// <summary>
    /// Popup Combo Box interface
    /// </summary>
    public interface IPopupComboBox
    {
        /// <summary>
        /// Gets or sets the cell value (text representation)
        /// </summary>
        string TextValue {get; set;}
    }
}
