using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Localization;

namespace Pritatro.Brivenex.TboxCommon.UI
{
    /// <summary>
    /// A dialog box for entering or displaying text.
    /// <para/>
    /// This dialog box allows the user to enter a single line of text (e.g. a name)
    /// or multi-line text (e.g. a description). The multi-line text is resizable.
    /// The static methods <see cref="ShowMessageBox(string, string, MessageBoxButtons, MessageBoxIcon)"/> let you display a simple message box with
    /// a resizable Multi-line text box.
    /// </summary>
    public sealed class TextDialog : DialogBox
    {
        private Label label;
        private TextBox textBox;

        public TextDialog()
        {
            InitializeComponent();
            LabelText = "";
        }

        private void InitializeComponent()
        {
            textBox = new TextBox();
            label = new Label();
            ((ISupportInitialize)errorProvider).BeginInit();
            SuspendLayout();
            // 
            // buttonOK
            // 
            buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonOK.Location = new Point(261, 228);
            // 
            // buttonCancel
            // 
            buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonCancel.Location = new Point(349, 228);
            // 
            // buttonHelp
            // 
            buttonHelp.Location = new Point(133, 228);
            // 
            // textBox
            // 
            textBox.AcceptsReturn = true;
            textBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            textBox.Location = new Point(16, 40);
            textBox.Multiline = true;
            textBox.Name = StringTable.GetString(3604);
            textBox.Size = new Size(408, 176);
            textBox.TabIndex = 0;
            textBox.TextChanged += textBox_TextChanged;
            // 
            // label
            // 
            label.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            label.AutoSize = true;
            label.Location = new Point(13, 9);
            label.Name = StringTable.GetString(2464);
            label.Size = new Size(0, 13);
            label.TabIndex = 102;
            // 
            // TextDialog
            // 
            AutoScaleBaseSize = new Size(5, 13);
            ClientSize = new Size(442, 264);
            Controls.Add(textBox);
            Controls.Add(label);
            FormBorderStyle = FormBorderStyle.Sizable;
            helpProvider.SetHelpNavigator(this, HelpNavigator.Topic);
            MinimumSize = new Size(0, 150);
            Name = StringTable.GetString(4425);
            helpProvider.SetShowHelp(this, true);
            ShowIcon = false;
            Text = "";
            Controls.SetChildIndex(buttonHelp, 0);
            Controls.SetChildIndex(label, 0);
            Controls.SetChildIndex(textBox, 0);
            Controls.SetChildIndex(buttonOK, 0);
            Controls.SetChildIndex(buttonCancel, 0);
            ((ISupportInitialize)errorProvider).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        protected override void OnLoad(EventArgs e)
        {
            // The OK button state is set once before showing, since TextChanged does not fire for
            // text assigned before the handle exists or when the text is unchanged.
            textBox_TextChanged(this, e);
            base.OnLoad(e);
        }

        private void textBox_TextChanged(object sender, EventArgs e)
        {
            // With AllowEmptyString false, text made only of spaces or line breaks still leaves OK
            // disabled.
            buttonOK.Enabled = allowEmptyString
                || !string.IsNullOrWhiteSpace(textBox.Text);
        }

        private bool allowEmptyString;

        /// <summary>
        /// Allows the user to click OK without entering any text.
        /// </summary>
        /// <remarks>
        /// When this property is false, OK is enabled only while the box holds non-whitespace text.
        /// </remarks>
        public bool AllowEmptyString
        {
            get { return allowEmptyString; }
            set { allowEmptyString = value; }
        }

        /// <summary>
        /// Sets the Title (Window title) of the dialog box.
        /// </summary>
        public string Title
        {
            get { return base.Text; }
            set { base.Text = value; }
        }

        /// <summary>
        /// The text entered by the user, or the text to appear in the box when editing.
        /// </summary>
        public string Text
        {
            get { return textBox.Text; }
            set { textBox.Text = value; }
        }

        /// <summary>
        /// The text to appear immediately above the textbox.
        /// </summary>
        public string LabelText
        {
            get { return label.Text; }
            set
            {
                label.Text = value;
                // Captured before Top moves, because moving Top alone would shift the bottom edge
                // too.
                int oldBottom = textBox.Bottom;
                // The text box top moves up to the label's top when the label is empty, so the box
                // takes the label's space; otherwise it sits 10 pixels below the label.
                textBox.Top = value.Length == 0 ? label.Top : label.Bottom + 10;
                // The bottom edge stays fixed: for a bottom of 216 and a new top of 32, the height
                // becomes 184.
                textBox.Height = oldBottom - textBox.Top;
            }
        }

        /// <summary>
        /// Enables or disables the entry of multiple lines of text.
        /// </summary>
        /// <remarks>
        /// If the <see cref="Multiline"/> property is set to false, this control is a single-line
        /// text box.
        /// <para/>
        /// If the <see cref="Multiline"/> property is set to true, you can enter multiple lines
        /// of text, such as paragraph marks or carriage returns, in the text box, and a read-only
        /// control includes a vertical scroll bar.
        /// <para/>
        /// The <see cref="Multiline"/> property makes the control shorter or taller when changed.
        /// </remarks>
        public bool Multiline
        {
            get { return textBox.Multiline; }
            set
            {
                int oldHeight = textBox.Height;
                textBox.Multiline = value;
                // Enter inserts a new line only when the box is multi-line and editable; otherwise
                // Enter is left free to press the dialog's accept button.
                textBox.AcceptsReturn = textBox.Multiline && !textBox.ReadOnly;
                // A single-line box snaps to its font height, so the form shrinks or grows by the
                // same amount the box changed, keeping the buttons' gap below it.
                Height -= oldHeight - textBox.Height;
                // Only a read-only multi-line box gets a scroll bar, so long displayed messages
                // stay reachable.
                textBox.ScrollBars = Multiline & textBox.ReadOnly ? ScrollBars.Vertical : ScrollBars.None;
            }
        }

        /// <summary>
        /// Controls if the text can be modified by the user.
        /// </summary>
        public bool ReadOnly
        {
            get { return textBox.ReadOnly; }
            set
            {
                textBox.ReadOnly = value;
                textBox.AcceptsReturn = textBox.Multiline && !textBox.ReadOnly;
                textBox.ScrollBars = Multiline & textBox.ReadOnly ? ScrollBars.Vertical : ScrollBars.None;
            }
        }

        /// <summary>
        /// Controls if the text should appear as you type or as asteriks.
        /// </summary>
        /// <remarks>
        /// Use this for entering passwords
        /// </remarks>
        public bool UsePasswordChar
        {
            // Reports true for either password mode, but the setter only switches the system
            // password character, so a custom PasswordChar is never cleared here.
            get { return textBox.UseSystemPasswordChar || textBox.PasswordChar != 0; }
            set { textBox.UseSystemPasswordChar = value; }
        }

        /// <summary>
        /// Display a specialized message box using a multi-line resizable text box.
        /// </summary>
        /// <param name="owner">Window that owns this dialog.</param>
        /// <param name="text">Text to display in the multi-line box.</param>
        /// <param name="caption">Caption to display for this dialog box.</param>
        /// <param name="buttons">Buttons to allow the user to select.</param>
        /// <param name="icon">Icon to display next to the text.</param>
        public static DialogResult ShowMessageBox(IWin32Window owner, string text, string caption,
            MessageBoxButtons buttons = MessageBoxButtons.OK, MessageBoxIcon icon = MessageBoxIcon.None)
        {
            // Multiline is set before ReadOnly in the initializer; both setters recompute
            // AcceptsReturn and ScrollBars, so the final state is the same either way.
            using (var form = new TextDialog{Multiline = true, ReadOnly = true, Title = caption})
            {
                switch (buttons)
                {
                    case MessageBoxButtons.OK:
                        form.buttonCancel.Visible = false;
                        // Escape and the close box then return OK, since no Cancel button is
                        // shown.
                        form.CancelButton = form.buttonOK;
                        // With Cancel hidden, OK is moved into Cancel's slot so the single button
                        // sits at the right edge.
                        form.buttonOK.Left = form.buttonCancel.Right - form.buttonOK.Width;
                        // Falls through to the shared layout step; OK mode skips the Yes/No
                        // relabelling.
                        goto case MessageBoxButtons.OKCancel;
                    case MessageBoxButtons.YesNo:
                        form.buttonOK.DialogResult = DialogResult.Yes;
                        form.buttonOK.Text = "&Yes";
                        form.buttonCancel.DialogResult = DialogResult.No;
                        form.buttonCancel.Text = "&No";
                        goto case MessageBoxButtons.OKCancel;
                    case MessageBoxButtons.OKCancel:
                        // Word wrap is turned off so PreferredSize reflects the longest line,
                        // letting the form widen to fit the text.
                        form.textBox.WordWrap = false;
                        form.Text = text;
                        // Clears the selection that assigning the text leaves, so the message is
                        // not shown highlighted.
                        form.textBox.SelectionStart = form.textBox.SelectionLength = 0;
                        // Grows or shrinks the form by the difference between the text's preferred
                        // size and the box's current size; the anchors then resize the box to
                        // match.
                        form.Size += form.textBox.PreferredSize - form.textBox.Size;
                        if (icon != MessageBoxIcon.None)
                        {
                            int oldLeft = form.textBox.Left;
                            // Anchoring only Top and Left while the form widens keeps the box the
                            // same width as it shifts right; the full anchors are restored
                            // afterwards.
                            form.textBox.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                            form.textBox.Left = 60;
                            // The form widens by the distance the box moved, here 60 minus 16, so
                            // the right margin is kept.
                            form.Width += form.textBox.Left - oldLeft;
                            form.textBox.Anchor |= AnchorStyles.Bottom | AnchorStyles.Right;
                            Icon systemIcon;
                            switch (icon)
                            {
                                case MessageBoxIcon.Question:
                                    systemIcon = SystemIcons.Question;
                                    break;
                                case MessageBoxIcon.Exclamation:
                                    systemIcon = SystemIcons.Warning;
                                    break;
                                case MessageBoxIcon.Hand:
                                    systemIcon = SystemIcons.Error;
                                    break;
                                default:
                                    // Asterisk, Information and the other remaining values share
                                    // the information icon.
                                    systemIcon = SystemIcons.Information;
                                    break;
                            }
                            form.Controls.Add(new PictureBox
                            {
                                Image = systemIcon.ToBitmap(),
                                Location = new Point(12, 24),
                                Size = new Size(32, 32),
                                TabStop = false,
                            });
                        }
                        // OK gets the focus instead of the read-only text box, so Enter closes the
                        // dialog at once.
                        form.ActiveControl = form.buttonOK;
                        return owner == null ? form.ShowDialog() : form.ShowDialog(owner);
                    default:
                        // Only OK, OKCancel and YesNo are laid out; any other button set throws.
                        throw new NotSupportedException(buttons + " not supported.");
                }
            } // using (var form = new TextDialog{Multiline = true, ReadOnly = true, Title = caption})
        }

        /// <summary>
        /// Display a specialized message box using a multi-line resizable text box.
        /// </summary>
        /// <param name="text">Text to display in the multi-line box.</param>
        /// <param name="caption">Caption to display for this dialog box.</param>
        /// <param name="buttons">Buttons to allow the user to select.</param>
        /// <param name="icon">Icon to display next to the text.</param>
        public static DialogResult ShowMessageBox(string text, string caption,
            MessageBoxButtons buttons = MessageBoxButtons.OK, MessageBoxIcon icon = MessageBoxIcon.None)
        {
            return ShowMessageBox(null, text, caption, buttons, icon);
        }

        /// <summary>
        /// Display a specialized message box using a multi-line resizable text box, describing an exception.
        /// </summary>
        /// <param name="ex">Exception whose message will be displayed in the multi-line box.</param>
        /// <param name="caption">Caption to display for this dialog box.</param>
        /// <param name="buttons">Buttons to allow the user to select.</param>
        /// <param name="icon">Icon to display next to the text.</param>
        public static DialogResult ShowMessageBox(Exception ex, string caption,
            MessageBoxButtons buttons = MessageBoxButtons.OK, MessageBoxIcon icon = MessageBoxIcon.None)
        {
            // Only the exception's Message is shown; the stack trace and inner exceptions are not.
            return ShowMessageBox(ex.Message, caption, buttons, icon);
        }

        /// <summary>
        /// Display a specialized message box using a multi-line resizable text box, describing an exception.
        /// </summary>
        /// <param name="owner">Window that owns this dialog.</param>
        /// <param name="ex">Exception whose message will be displayed in the multi-line box.</param>
        /// <param name="caption">Caption to display for this dialog box.</param>
        /// <param name="buttons">Buttons to allow the user to select.</param>
        /// <param name="icon">Icon to display next to the text.</param>
        public static DialogResult ShowMessageBox(IWin32Window owner, Exception ex, string caption,
            MessageBoxButtons buttons = MessageBoxButtons.OK, MessageBoxIcon icon = MessageBoxIcon.None)
        {
            return ShowMessageBox(owner, ex.Message, caption, buttons, icon);
        }

        /// <summary>
        /// Exception thrown to signal a general error associated with this class.
        /// </summary>
        [Serializable]
        public sealed class Exception : ApplicationException
        {
            #region Constructors

            public Exception(string message)
                : base(message)
            {
            }

            public Exception(string message, System.Exception innerException)
                : base(message, innerException)
            {
            }
            #endregion
        }
    } // public sealed class TextDialog : DialogBox
}
