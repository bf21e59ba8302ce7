/*
 * Adds an IsReadOnly extension to UserControl that passes the flag to Utils.SetReadOnly.
 */
namespace SYTAREX.UI.Controls
{
    using System.Windows.Controls;

    public static class ControlExtensions
    {
        public static void IsReadOnly(this UserControl uc, bool isReadOnly)
        {
            Utils.SetReadOnly(uc, isReadOnly);
        }
    }
}
