namespace SYTAREX.UI.Controls
{
    /// <summary>
    /// Image button of the editors (revert to default, map): the same hover image swap as
    /// SmallImageOnlyButton, and its style.
    /// </summary>
    public class ImageOnlyButton : SmallImageOnlyButton
    {
    }
}
