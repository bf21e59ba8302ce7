/*
 * Progress window whose message is a format string with the current value filled in as {0}.
 * Callers set CurrentValue to move both the bar and the text, and subscribe to Cancel. Hiding the
 * Cancel button also stops the user from closing the window.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace Pritatro.Brivenex.TboxCommon.UI {
	/// <summary>
	/// Summary description for ProgressDialog.
	/// </summary>
	public sealed class ProgressDialog : DialogBox {
		ProgressBar progressBar;
        Label msgOut;

		readonly string textMessage;

		public ProgressDialog(Form parentWindow, int min, int max, string message) {
			InitializeComponent();

			progressBar.Minimum=min;
			progressBar.Maximum=max;

			textMessage=message;

			Owner = parentWindow;
		}

		public event EventHandler Cancel;

		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);
			msgOut.Text=string.Format(textMessage,progressBar.Minimum);
		}

		private void InitializeComponent() {
			progressBar = new ProgressBar();
			msgOut = new Label();
			this.SuspendLayout();
			// 
			// buttonOK
			// 
			buttonOK.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
			buttonOK.Location = new Point(9, 92);
			buttonOK.Name = "buttonOK";
			buttonOK.Visible = false;
			// 
			// buttonCancel
			// 
			buttonCancel.Location = new Point(140, 92);
			buttonCancel.Name = "buttonCancel";
			buttonCancel.Click += new EventHandler(buttonCancel_Click);
			// 
			// progressBar1
			// 
			progressBar.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
			progressBar.Location = new Point(16, 24);
			progressBar.Name = "progressBar1";
			progressBar.Size = new Size(320, 24);
			progressBar.TabIndex = 102;
			// 
			// label1
			// 
			msgOut.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
			msgOut.Location = new Point(16, 56);
			msgOut.Name = "label1";
			msgOut.Size = new Size(320, 24);
			msgOut.TabIndex = 103;
			// 
			// ProgressDialog
			// 
			AutoScaleBaseSize = new Size(5, 13);
			ClientSize = new Size(354, 126);
			this.Controls.Add(msgOut);
			this.Controls.Add(progressBar);
			this.Name = "ProgressDialog";
			Text = "Progress";
			// 
			// control design workaround
			// 
			this.Controls.SetChildIndex(progressBar,0);
			this.Controls.SetChildIndex(msgOut,0);
			this.Controls.SetChildIndex(buttonOK,0);
			this.Controls.SetChildIndex(buttonCancel,0);
			this.ResumeLayout(false);
		}

		private void buttonCancel_Click(object sender, EventArgs e) {
			if(Cancel!=null)Cancel(this,e);
			// DialogResult is set before Close, so OnClosing skips its own Cancel raise and
			// subscribers hear it only once.
			DialogResult = DialogResult.Cancel;
			Close();
		}

		protected override void OnClosing(CancelEventArgs e) {
			// None means the window is closing some other way than the Cancel button, for example
			// from the title bar.
			if(DialogResult==DialogResult.None) {
				// this is the window closing being canceled
				if(!buttonCancel.Visible) {
					// cancelation not allowed
					e.Cancel=true;
				} else {
					// closing allowed and intercepted by user-imp-event
					if(Cancel!=null)Cancel(this,e);
					DialogResult = DialogResult.Cancel;
				}
			}
			base.OnClosing (e);
		}

		// value-carrier for DoWork
		public int CurrentValue {
			get { return progressBar.Value; }
			set {
				// Only values from Minimum up to one below Maximum move the bar, but the message
				// is updated for any value.
				if(value<progressBar.Maximum) {
					if(value>=progressBar.Minimum)
						progressBar.Value=value;
				}

				msgOut.Text=string.Format(textMessage,value);
			}
		}

		public bool CancelVisible {
			set {
				buttonCancel.Visible=value;
				if(!value) {
					Height-=buttonCancel.Height;
				}
			}
		}
	}
}
