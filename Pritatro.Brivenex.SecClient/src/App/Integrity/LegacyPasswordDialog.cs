using System;
using System.Drawing;
using System.Windows.Forms;
using Pritatro.Brivenex.TboxCommon.UI;

namespace App.Integrity
{
    /// <summary>
    /// Asks for the legacy MDLC password that overrides the project's one; an empty password
    /// clears the override. On secured communication no legacy password is used, and the box is
    /// shown read-only.
    /// </summary>
    internal sealed class LegacyPasswordDialog : DialogBox
    {
        private readonly Label label;
        private readonly TextBox textBoxPassword;

        public LegacyPasswordDialog(bool securedComm)
        {
            label = new Label { Location = new Point(12, 12), Size = new Size(260, 30) };
            textBoxPassword = new TextBox { Location = new Point(12, 48), Size = new Size(260, 20), MaxLength = 10, UseSystemPasswordChar = true, TabIndex = 0 };
            buttonOK.Location = new Point(116, 84);
            buttonCancel.Location = new Point(197, 84);
            Controls.Add(label);
            Controls.Add(textBoxPassword);
            ClientSize = new Size(284, 119);
            StartPosition = FormStartPosition.Manual;
            Text = "Legacy MDLC password";
            if (securedComm)
            {
                label.Text = "Secured communication uses no legacy password.";
                textBoxPassword.ReadOnly = true;
            }
            else
            {
                label.Text = "Password (up to 10 characters; empty to use the project's):";
            }
        }

        public string LegacyMdlcPassword
        {
            get { return textBoxPassword.Text; }
        }
    }
}
