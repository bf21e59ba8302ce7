namespace SYTAREX.UI.Controls
{
    /// <summary>
    /// Represents the text which is displayed on the ToggleButton of <c>TaskDialog</c> control
    /// </summary>
    public class TaskDialogToggleButtonTexts
    {
        /// <summary>
        /// Gets or sets ExpandText
        /// </summary>
        public string ExpandText { get; set; }

        /// <summary>
        /// Gets or sets CollapseText
        /// </summary>
        public string CollapseText { get; set; }

        /// <summary>
        /// Ctor.
        /// </summary>
        public TaskDialogToggleButtonTexts()
        {
            // Defaults apply until a caller assigns other text; both properties stay settable
            // afterwards.
            ExpandText = "Show Details";
            CollapseText = "Hide Details";
        }
    }
}
