/*
 * Shows a modal Yes/No dialog with an icon, a message and a "Don't ask me again" check box, and
 * hands the check box state back to the caller. Each Show overload fills in defaults and forwards
 * to the full overload, which creates a new form, sets it up and shows it. That overload sizes the
 * form to the message, picks the icon, sets the help keyword, default button and button positions,
 * then shows the form modally and copies the check box state back through the ref parameter. The
 * only state shared between calls is the static icon table.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Pritatro.Brivenex.TboxCommon.UI
{
    /// <summary>
    ///   Customizable MessageBox dialog.
    /// </summary>
    public sealed class CheckedMessageBox: DialogBox
    {
        /// <summary>
        /// Private, so instances exist only inside Show, which disposes each one after the dialog
        /// closes.
        /// </summary>
        private CheckedMessageBox()
        {
            InitializeComponent();
        }

        /// <summary>
        ///   Mapping between MessageBoxIcon and Icon used in CheckedMessageBox.
        /// </summary>
        private static KeyValuePair<MessageBoxIcon, Icon>[] icons = new[]
        {
            new KeyValuePair<MessageBoxIcon, Icon>(MessageBoxIcon.Asterisk, SystemIcons.Asterisk),
            new KeyValuePair<MessageBoxIcon, Icon>(MessageBoxIcon.Hand, SystemIcons.Error),
            new KeyValuePair<MessageBoxIcon, Icon>(MessageBoxIcon.Exclamation, SystemIcons.Exclamation),
            new KeyValuePair<MessageBoxIcon, Icon>(MessageBoxIcon.Hand, SystemIcons.Hand),
            new KeyValuePair<MessageBoxIcon, Icon>(MessageBoxIcon.Asterisk, SystemIcons.Information),
            new KeyValuePair<MessageBoxIcon, Icon>(MessageBoxIcon.Question, SystemIcons.Question),
            new KeyValuePair<MessageBoxIcon, Icon>(MessageBoxIcon.Hand, SystemIcons.Hand),
            new KeyValuePair<MessageBoxIcon, Icon>(MessageBoxIcon.Exclamation, SystemIcons.Warning)
        };

        /// <summary>
        ///   Show CheckedMessageBox dialog.
        /// </summary>
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxIcon iconType, MessageBoxDefaultButton? defaultButton, string helpKeyword, ref bool bChecked)
        {
            using(var messageBox = new CheckedMessageBox())
            {
                // The label auto-sizes, so its height changes once the text is set and the form
                // grows by the same amount: a label going from 13 to 39 pixels adds 26 pixels to
                // the form.
                var oldHeight = messageBox.labelMessage.Height;
                messageBox.labelMessage.Text = text;
                messageBox.Height += messageBox.labelMessage.Height - oldHeight; // adjust dialog height according to text lines number

                // setting dialog caption
                messageBox.Text = caption;

                // search first suitable icon
                var icon = Array.Find(icons, kv=>kv.Key == iconType).Value;
                // Array.Find returns the first matching pair, so the Hand, Asterisk and
                // Exclamation entries listed later never win. Error, Information and Warning share
                // values with those three enum members. A value with no entry, such as None,
                // yields a default pair whose Value is null, and the picture box stays empty.
                messageBox.pictureBox.Image = icon != null ? icon.ToBitmap() : null;

                messageBox.checkBox.Checked = bChecked;

                // The help button appears only when a keyword is given, and the keyword is
                // attached to the whole form.
                if (helpKeyword != null)
                {
                    messageBox.helpProvider.SetHelpKeyword(messageBox, helpKeyword);
                    messageBox.buttonHelp.Visible = true;
                }

                // A null default button leaves focus where the form puts it. Button1 focuses Yes,
                // and every other value, Button2 and Button3 included, focuses No.
                if (defaultButton != null)
                {
                    switch (defaultButton)
                    {
                        case MessageBoxDefaultButton.Button1:
                            messageBox.yesButton.Select();
                            break;

                        default:
                            messageBox.noButton.Select();
                            break;
                    }
                }
                // Centres the pair on the form's midpoint. With a form 280 wide and 75-wide
                // buttons, Yes starts at 140 − 90 = 50 and No at 140 + 15 = 155, which leaves a
                // 30-pixel gap and spans 50 to 230 around 140.
                messageBox.yesButton.Left = (int)(messageBox.Width / 2f - messageBox.yesButton.Width * 1.2f);
                messageBox.noButton.Left = (int)(messageBox.Width / 2f + messageBox.noButton.Width * .2f);

                var result = (owner == null) ? messageBox.ShowDialog() : messageBox.ShowDialog(owner);
                // The check box state is copied back whichever way the dialog was closed.
                bChecked = messageBox.checkBox.Checked;
                return result;
            }
        }

        /// <summary>
        /// Question icon, no owner.
        /// </summary>
        public static DialogResult Show(string text, string caption, MessageBoxDefaultButton? defaultButton, string helpKeyword, ref bool bChecked)
        {
            return Show(null, text, caption, MessageBoxIcon.Question, defaultButton, helpKeyword, ref bChecked);
        }

        /// <summary>
        /// Caller's icon, with no owner, no default button and no help.
        /// </summary>
        public static DialogResult Show(string text, string caption, MessageBoxIcon iconType, ref bool bChecked)
        {
            return Show(null, text, caption, iconType, null, null, ref bChecked);
        }

        /// <summary>
        /// Question icon with no owner, default button or help.
        /// </summary>
        public static DialogResult Show(string text, string caption, ref bool bChecked)
        {
            return Show(null, text, caption, MessageBoxIcon.Question, null, null, ref bChecked);
        }

        /// <summary>
        /// Question icon under the given owner, with no default button or help.
        /// </summary>
        public static DialogResult Show(IWin32Window owner, string text, string caption, ref bool bChecked)
        {
            return Show(owner, text, caption, MessageBoxIcon.Question, null, null, ref bChecked);
        }

        // Clean up any resources being used.
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on the explicit Dispose path, not from the
            // finalizer.
            if (disposing)
            {
                if(components != null) components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        // Required designer variable.
        private IContainer components = null;

        // Required method for Designer support - do not modify the contents of this method with the code editor.
        private void InitializeComponent()
        {
            this.labelMessage = new Label();
            this.pictureBox = new PictureBox();
            this.checkBox = new CheckBox();
            this.yesButton = new Button();
            this.noButton = new Button();
            ((ISupportInitialize)(this.errorProvider)).BeginInit();
            ((ISupportInitialize)(this.pictureBox)).BeginInit();
            this.SuspendLayout();
            this.buttonOK.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left));
            this.buttonOK.Visible = false;
            this.buttonCancel.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left));
            this.buttonCancel.Visible = false;
            this.buttonHelp.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.buttonHelp.Location = new System.Drawing.Point(177, 78);
            this.labelMessage.AutoSize = true;
            this.labelMessage.Location = new System.Drawing.Point(59, 21);
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.Size = new System.Drawing.Size(77, 13);
            this.labelMessage.TabIndex = 0;
            this.labelMessage.Text = "labelMessage";
            this.pictureBox.Location = new System.Drawing.Point(12, 12);
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.Size = new System.Drawing.Size(32, 32);
            this.pictureBox.TabIndex = 103;
            this.pictureBox.TabStop = false;
            this.checkBox.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Left));
            this.checkBox.AutoSize = true;
            this.checkBox.FlatStyle = FlatStyle.System;
            this.checkBox.Location = new System.Drawing.Point(62, 48);
            this.checkBox.Name = "checkBox";
            this.checkBox.Size = new System.Drawing.Size(123, 18);
            this.checkBox.TabIndex = 1;
            this.checkBox.Text = "Don\'t ask me again";
            this.checkBox.TextAlign = ContentAlignment.MiddleCenter;
            this.checkBox.UseVisualStyleBackColor = true;
            this.yesButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.yesButton.DialogResult = DialogResult.Yes;
            this.yesButton.FlatStyle = FlatStyle.System;
            this.yesButton.Location = new System.Drawing.Point(15, 78);
            this.yesButton.Name = "yesButton";
            this.yesButton.Size = new System.Drawing.Size(75, 23);
            this.yesButton.TabIndex = 2;
            this.yesButton.Text = "Yes";
            this.yesButton.UseVisualStyleBackColor = true;
            this.noButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.noButton.DialogResult = DialogResult.No;
            this.noButton.FlatStyle = FlatStyle.System;
            this.noButton.Location = new System.Drawing.Point(96, 78);
            this.noButton.Name = "noButton";
            this.noButton.Size = new System.Drawing.Size(75, 23);
            this.noButton.TabIndex = 3;
            this.noButton.Text = "No";
            this.noButton.UseVisualStyleBackColor = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(264, 113);
            this.Controls.Add(this.noButton);
            this.Controls.Add(this.yesButton);
            this.Controls.Add(this.pictureBox);
            this.Controls.Add(this.labelMessage);
            this.Controls.Add(this.checkBox);
            this.helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
            this.Name = "CheckedMessageBox";
            this.helpProvider.SetShowHelp(this, true);
            this.Text = "";
            this.Controls.SetChildIndex(this.checkBox, 0);
            this.Controls.SetChildIndex(this.labelMessage, 0);
            this.Controls.SetChildIndex(this.pictureBox, 0);
            this.Controls.SetChildIndex(this.yesButton, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.buttonHelp, 0);
            this.Controls.SetChildIndex(this.noButton, 0);
            ((ISupportInitialize)(this.errorProvider)).EndInit();
            ((ISupportInitialize)(this.pictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        /// <summary>
        /// Created in InitializeComponent. Yes and No carry DialogResult.Yes and DialogResult.No,
        /// so a click closes the modal form with that result.
        /// </summary>
        private Label labelMessage;
        private PictureBox pictureBox;
        private CheckBox checkBox;
        private Button yesButton;
        private Button noButton;
    }
}
