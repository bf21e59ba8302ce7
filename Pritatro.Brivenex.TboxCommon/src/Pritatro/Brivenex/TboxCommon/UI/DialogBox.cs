using System;
using System.Drawing;
using System.Windows.Forms;

namespace Pritatro.Brivenex.TboxCommon.UI
{
    /// <summary>
    /// Base of the toolbox dialogs: OK and Cancel close the dialog with their result, the Help
    /// button (hidden until a dialog shows it) asks the help provider for the dialog's topic, and
    /// the error provider marks fields that are refused.
    /// </summary>
    public class DialogBox : Form
    {
        protected Button buttonOK;
        protected Button buttonCancel;
        protected Button buttonHelp;
        protected ErrorProvider errorProvider;
        protected HelpProvider helpProvider;

        public DialogBox()
        {
            buttonOK = new Button { Name = "buttonOK", Text = "OK", DialogResult = DialogResult.OK, Size = new Size(75, 23), TabIndex = 100 };
            buttonCancel = new Button { Name = "buttonCancel", Text = "Cancel", DialogResult = DialogResult.Cancel, Size = new Size(75, 23), TabIndex = 101 };
            buttonHelp = new Button { Name = "buttonHelp", Text = "&Help", Size = new Size(75, 23), TabIndex = 102, Visible = false };
            buttonHelp.Click += (sender, e) => OnHelpRequested(new HelpEventArgs(MousePosition));
            errorProvider = new ErrorProvider { ContainerControl = this };
            helpProvider = new HelpProvider();
            Controls.AddRange(new Control[] { buttonOK, buttonCancel, buttonHelp });
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                errorProvider.Dispose();
            base.Dispose(disposing);
        }
    }
}
