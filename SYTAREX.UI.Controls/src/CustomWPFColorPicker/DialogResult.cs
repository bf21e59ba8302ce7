/*
 * Declares flag values for how a color picker dialog closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace CustomWPFColorPicker
{
    #region Enumeration
    /// <summary>
    /// Choices for close operation
    /// </summary>
    [Flags]
    public enum DialogResult
    {
        /// <summary>
        /// Ok and Cancel are separate bits, so OR-ing them gives 0x03.
        /// </summary>
        Ok = 0x01,

        Cancel = 0x02,
    }
    #endregion
}
