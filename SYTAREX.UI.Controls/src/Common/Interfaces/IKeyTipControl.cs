namespace SYTAREX.UI.Controls.Common.Interfaces
{
    /// <summary>
    /// Defines methods required to implement KeyTip.
    /// </summary>
    public interface IKeyTipControl
    {
        /// <summary>
        /// Executes action bounded to this control.
        /// </summary>
        void ExecuteKeyTip();
    }
}
