namespace SYTAREX.UI.Application.ViewModels.Tab
{
    /// <summary>
    /// The tooltip of a tab item (and of its map marker): a header line above the text.
    /// </summary>
    public class TabToolTipData
    {
        public string Header { get; set; }

        public string Text { get; set; }
    }
}
