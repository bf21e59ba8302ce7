using System;
using System.Windows.Forms;

namespace Pritatro.Brivenex.TboxCommon.UI
{
    /// <summary>
    /// A TextBox to allow only unsigned integers
    /// </summary>
    public sealed class UIntTextBox : TextBox
    {
        /// <summary>
        /// Accepts only digits from the keyboard; pastes are accepted only when the whole clipboard
        /// text parses as an unsigned number.
        /// </summary>
        public UIntTextBox()
            : base()
        {
        }

        private static readonly char[] invalidChars = new char[] { '+', ' ' };
        /// <summary>
        /// Gets or sets the Text box value as uint.
        /// </summary>
        public uint Value
        {
            // An empty box or a number exceeding uint.MaxValue reads as 0, since
            // key filtering does not stop the box from being emptied.
            get { uint result; UInt32.TryParse(this.Text, out result); return result; }
            set { this.Text = value.ToString(); }
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.KeyPress"></see> event.  Only allow numerals and edit keys.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.KeyPressEventArgs"></see> that contains the event data. </param>
        /// <PermissionSet><IPermission class="System.Security.Permissions.SecurityPermission, mscorlib, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Flags="UnmanagedCode, ControlEvidence"/></PermissionSet>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Control characters such as Backspace and Ctrl shortcuts pass through so editing
            // still works; every other non-digit is swallowed.
            if (!char.IsControl(e.KeyChar))
            {
                if (!char.IsDigit(e.KeyChar))
                    e.Handled = true;
            }
            base.OnKeyPress(e);
        }


        /// <summary>
        /// Invokes the default window procedure for the associated control.
        /// </summary>
        /// <param name="m">A <see cref="T:System.Windows.Forms.Message"></see> representing the Windows message to process.</param>
        protected override void WndProc(ref Message m)
        {
            // Paste
            if (m.Msg == unchecked((int)Native.WindowMessages.WM_PASTE))
            {
                string clipText = Clipboard.GetText();

                // Empty clipboard?
                if (string.IsNullOrEmpty(clipText))
                    return;

                // Returning without calling base.WndProc drops the paste. TryParse tolerates a
                // leading '+' and surrounding spaces, so those are also rejected unless the caret
                // is at the start.
                UInt32 result;
                // Not a number?
                if (!UInt32.TryParse(clipText, out result) ||
                    // Not a full paste and invalid content?
                    (SelectionStart != 0 && clipText.IndexOfAny(invalidChars) >= 0))
                    return;
            }

            base.WndProc(ref m);

        }
    }
}
