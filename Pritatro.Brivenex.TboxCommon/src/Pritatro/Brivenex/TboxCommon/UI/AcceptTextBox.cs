using System;
using System.Windows.Forms;

namespace Pritatro.Brivenex.TboxCommon.UI
{
    /// <summary>
    /// A text box that raises <see cref="Accept"/> when the user confirms the text, with Enter or
    /// by leaving the box.
    /// </summary>
    public class AcceptTextBox : TextBox
    {
        public event EventHandler Accept;

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.Handled = e.SuppressKeyPress = true;
                Accept?.Invoke(this, EventArgs.Empty);
            }
            base.OnKeyDown(e);
        }

        protected override void OnValidated(EventArgs e)
        {
            Accept?.Invoke(this, EventArgs.Empty);
            base.OnValidated(e);
        }
    }
}
