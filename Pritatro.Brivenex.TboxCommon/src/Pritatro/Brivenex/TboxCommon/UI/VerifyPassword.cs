/*
 * A dialog built on DialogBox that collects a user name and a masked password and exposes them
 * through read-only properties. Each text change in either box re-evaluates whether OK is enabled
 * and sets Modified, and the closing handler clears that flag for a cancel or an untouched dialog.
 * Handlers for the password box's focus and key presses show a balloon warning while Caps Lock is
 * on and hide it otherwise.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Pritatro.Brivenex.TboxCommon.UI
{
    // Summary:
    //     display password dialog box
    public class VerifyPassword : DialogBox
    {
        private bool mModified;
        private System.ComponentModel.IContainer components;
        private Label labelUserName;
        private Label labelPassword;
        protected TextBox m_userName;
        private ToolTip toolTip;
        protected Label labelSec;
        private Label labelIcon;
        private ImageList imageList;
        protected TextBox m_password;

        public VerifyPassword()
        {
            InitializeComponent();
        }

        public VerifyPassword(string title)
            : this()
        {
            Text = title;
        }

        #region Methods
        /// <summary>
        /// Cancelling, or closing without typing, resets Modified to false; in every other case
        /// nothing happens and the flag stays true.
        /// </summary>
        protected void VerifyPassword_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (DialogResult == DialogResult.Cancel || !Modified)
            {
                Modified = false;
                return;
            }
        }

        private void VerifyPassword_Load(object sender, System.EventArgs e)
        {
        }

        private void UserNameTextChange(object sender, System.EventArgs e)
        {
            SetOkButtonState();
            Modified = true;
        }

        private void PasswordTextChange(object sender, System.EventArgs e)
        {
            SetOkButtonState();
            Modified = true;
        }

        private void txtUserName_Enter(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(m_userName.Text))
                m_userName.SelectAll();
        }

        private void DoCleanUI()
        {
            m_password.Text = String.Empty;
            SelectControl(m_password.Name);
        }

        /// <summary>
        /// Steps focus forward through tab-stop controls, nested ones included and wrapping at the
        /// end, until the control with the given name is active; returns at once if no control is
        /// active or the target already has focus.
        /// </summary>
        private void SelectControl(string controlName)
        {
            Control locActiveControl;
            locActiveControl = ActiveControl;
            if ((locActiveControl == null) || (locActiveControl.Name == controlName))
                return; //  Winform ignore 1st enter code

            do
            {
                bool res = SelectNextControl(locActiveControl, true, true, false, true);
                locActiveControl = ActiveControl;
            } while (locActiveControl.Name != controlName);
        }

        /// <summary>
        /// The product of the two lengths is positive only when both boxes hold text: 4 * 0 = 0
        /// disables OK, 4 * 6 = 24 enables it.
        /// </summary>
        private void SetOkButtonState()
        {
            buttonOK.Enabled = ((m_userName.TextLength * m_password.TextLength) > 0);
        }
        #endregion

        #region Properties
        public string UserName
        {
            get
            {
                return m_userName.Text;
            }
        }

        public virtual string Password
        {
            get
            {
                return m_password.Text;
            }
        }

        /// <summary>
        /// Set true by both text-change handlers and read by the closing handler.
        /// </summary>
        protected bool Modified
        {
            get { return mModified; }
            set { mModified = value; }
        }
        #endregion

        /// <summary>
        /// Shows the Caps Lock warning for 5000 ms, and only when Caps Lock is on at the moment
        /// focus arrives.
        /// </summary>
        private void m_password_GotFocus(object sender, EventArgs e)
        {
            if (IsKeyLocked(Keys.CapsLock))
            {
                toolTip.ToolTipTitle = "Caps-Lock is on";
                toolTip.SetToolTip(m_password, "Caps-Lock is on");
                toolTip.Show("Caps-Lock is on", m_password, 5000);
            }
        }

        private void m_password_LostFocus(object sender, EventArgs e)
        {
            toolTip.Hide(m_password);
        }

        /// <summary>
        /// Typing with Caps Lock off hides the warning, so it goes away once the user turns Caps
        /// Lock off.
        /// </summary>
        private void m_password_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            if (false == IsKeyLocked(Keys.CapsLock))
                toolTip.Hide(m_password); ;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VerifyPassword));
            labelUserName = new Label();
            labelPassword = new Label();
            m_userName = new TextBox();
            toolTip = new ToolTip(components);
            labelIcon = new Label();
            imageList = new ImageList(components);
            m_password = new TextBox();
            labelSec = new Label();
            ((System.ComponentModel.ISupportInitialize)(errorProvider)).BeginInit();
            SuspendLayout();
            // 
            // buttonOK
            // 
            buttonOK.Location = new Point(97, 184);
            // 
            // buttonCancel
            // 
            buttonCancel.Location = new Point(185, 184);
            // 
            // buttonHelp
            // 
            buttonHelp.Anchor = AnchorStyles.Bottom;
            buttonHelp.Location = new Point(240, 184);
            // 
            // labelUserName
            // 
            labelUserName.AutoSize = true;
            labelUserName.FlatStyle = FlatStyle.System;
            labelUserName.Location = new Point(22, 102);
            labelUserName.Name = "labelUserName";
            labelUserName.Size = new Size(61, 13);
            labelUserName.TabIndex = 109;
            labelUserName.Text = "User Name:";
            // 
            // labelPassword
            // 
            labelPassword.AutoSize = true;
            labelPassword.FlatStyle = FlatStyle.System;
            labelPassword.Location = new Point(23, 143);
            labelPassword.Name = "labelPassword";
            labelPassword.Size = new Size(56, 13);
            labelPassword.TabIndex = 119;
            labelPassword.Text = "Password:";
            // 
            // m_userName
            // 
            m_userName.Location = new Point(101, 98);
            m_userName.Name = "m_userName";
            m_userName.Size = new Size(161, 20);
            m_userName.TabIndex = 110;
            m_userName.TextChanged += new EventHandler(UserNameTextChange);
            m_userName.Enter += new EventHandler(txtUserName_Enter);
            // 
            // toolTip
            // 
            toolTip.IsBalloon = true;
            toolTip.ToolTipIcon = ToolTipIcon.Warning;
            // 
            // labelIcon
            // 
            labelIcon.BackColor = SystemColors.Control;
            labelIcon.ImageIndex = 0;
            labelIcon.ImageList = imageList;
            labelIcon.Location = new Point(13, 17);
            labelIcon.Name = "labelIcon";
            labelIcon.Size = new Size(32, 32);
            labelIcon.TabIndex = 109;
            // 
            // imageList
            // 
            imageList.ImageStream = ((ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            imageList.TransparentColor = Color.White;
            imageList.Images.SetKeyName(0, "Lock");
            imageList.Images.SetKeyName(1, "Unlock");
            // 
            // m_password
            // 
            m_password.Location = new Point(101, 139);
            m_password.Name = "m_password";
            m_password.PasswordChar = '*';
            m_password.Size = new Size(161, 20);
            m_password.TabIndex = 120;
            m_password.TextChanged += new EventHandler(PasswordTextChange);
            // 
            // labelSec
            // 
            labelSec.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            labelSec.BackColor = SystemColors.Control;
            labelSec.ImageAlign = ContentAlignment.MiddleLeft;
            labelSec.Location = new Point(58, 8);
            labelSec.Name = "labelSec";
            labelSec.Size = new Size(278, 13);
            labelSec.TabIndex = 108;
            labelSec.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // VerifyPassword
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(356, 218);
            Controls.Add(m_password);
            Controls.Add(labelSec);
            Controls.Add(labelIcon);
            Controls.Add(labelPassword);
            Controls.Add(m_userName);
            Controls.Add(labelUserName);
            helpProvider.SetHelpNavigator(this, HelpNavigator.Topic);
            MinimizeBox = true;
            Name = "VerifyPassword";
            helpProvider.SetShowHelp(this, true);
            ShowIcon = false;
            Text = "Verify Password";
            TransparencyKey = Color.Magenta;
            FormClosing += new FormClosingEventHandler(VerifyPassword_FormClosing);
            Load += new EventHandler(VerifyPassword_Load);
            Controls.SetChildIndex(labelUserName, 0);
            Controls.SetChildIndex(m_userName, 0);
            Controls.SetChildIndex(labelPassword, 0);
            Controls.SetChildIndex(labelIcon, 0);
            Controls.SetChildIndex(labelSec, 0);
            Controls.SetChildIndex(m_password, 0);
            Controls.SetChildIndex(buttonOK, 0);
            Controls.SetChildIndex(buttonCancel, 0);
            Controls.SetChildIndex(buttonHelp, 0);
            ((System.ComponentModel.ISupportInitialize)(errorProvider)).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion
    }
}
