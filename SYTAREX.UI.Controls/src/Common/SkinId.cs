/*
 * Lists the selectable skins, numbered from zero in declaration order.
 */
namespace SYTAREX.UI.Controls.Common
{
    /// <summary>
    /// Available skin.
    /// </summary>
    public enum SkinId
    {
        OfficeBlue,

        OfficeSilver,

        OfficeBlack,

        Windows7,

        Vista,
    }
}
