namespace SYTAREX.UI.Controls
{
    /// <summary>
    /// Tab item that can carry an image beside its header (TabItemExProperties.TabItemExImage).
    /// </summary>
    public class TabItemEx : TabItem
    {
    }
}
