/*
 * A dialog that returns one encryption key, taken either from the session's stored keys or typed
 * by hand as hex key and IV text for a chosen algorithm. The constructor fills the algorithm list,
 * loads stored keys only when the session has the view permission, and can preselect a given key.
 * Each edit of the hex boxes is checked again to decide whether OK is enabled, while ShowKey fills
 * the boxes with the autoTrigger flag raised so that change handlers leave the mode alone. On OK,
 * SelectedKey is built once as a check, and on close the stored keys not handed back are wiped.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Pritatro.Brivenex.TboxCommon.UI;
using Pritatro.Brivenex.TboxCommon.Security;
using Pritatro.Brivenex.SecClient;
using System.Linq;
using Key = Pritatro.Brivenex.SecClient.ServiceReference.Key;

namespace App.Integrity {
	internal sealed class KeyEntryDialog : DialogBox {
		/// <summary>
		/// True only while ShowKey writes the boxes; textBoxHex_TextChanged returns at once while
		/// it is set.
		/// </summary>
		private bool autoTrigger;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ComboBox comboBoxKeys;
		private System.Windows.Forms.RadioButton radioButtonStoredKey;
		private System.Windows.Forms.RadioButton radioButtonManualKey;
		private System.Windows.Forms.ComboBox comboBoxAlgorithm;
		private System.Windows.Forms.TextBox textBoxKey;
		private System.Windows.Forms.TextBox textBoxIV;
		private System.Windows.Forms.Label labelHint;

		public KeyEntryDialog(Key selectedKey) {
			InitializeComponent();
			comboBoxAlgorithm.Items.AddRange(new object[] { new EncryptionAlgorithmWrapper(EncryptionAlgorithm.AES_256_CBC), new EncryptionAlgorithmWrapper(EncryptionAlgorithm.AES_128_ECB) });
			// Moving from no selection to index 0 raises comboBoxAlgorithm_SelectedIndexChanged,
			// which clears both boxes and sets the IV box state.
			comboBoxAlgorithm.SelectedIndex = 0;
			UpdateMaxLengths();
			var session = (SecSession)SecurityProvider.CurrentSession;
			if (((ISession)session).HasPermission(StsPermissions.ViewEncryptionKeys, 0)) {
				// Only MDLC keys are listed, each wrapped in a KeyInfo; without the permission the
				// list stays empty.
				comboBoxKeys.Items.AddRange(session.GetKeys(StsKeyType.MDLC).Select(key => new KeyInfo(key)).ToArray());
				radioButtonStoredKey.Checked = true;
				comboBoxKeys.Focus();
			} else {
				comboBoxKeys.Enabled = false;
				radioButtonStoredKey.Enabled = false;
				radioButtonManualKey.Checked = true;
			}
			if (selectedKey != null) {
				ShowKey(selectedKey);
				// Without stored keys the given key is shown but manual entry stays checked, so
				// SelectedKey rebuilds it from the text. Setting SelectedItem below raises
				// comboBoxKeys_SelectedIndexChanged, which loads the matched key again.
				if (comboBoxKeys.Items.Count > 0) {
					// If no stored key has the same alias, the selection becomes null.
					if (selectedKey.Alias != null) comboBoxKeys.SelectedItem = comboBoxKeys.Items.Cast<KeyInfo>().FirstOrDefault(info => info.Key.Alias == selectedKey.Alias);
				}
			}
		}

		public Key SelectedKey {
			get {
				// A manual key is built straight from the text boxes, with the package tied to the
				// algorithm: Aes128 gets V2 and anything else V1.
				if (!radioButtonStoredKey.Checked) return new Key { Algorithm = SelectedAlgorithm, Package = (SelectedAlgorithm == EncryptionAlgorithm.AES_128_ECB ? EncryptionPackage.TEA : EncryptionPackage.OPENSSL), Value = Utils.HexStringToByteArray(textBoxKey.Text), IV = Utils.HexStringToByteArray(textBoxIV.Text) };
				// With stored entry checked and no item selected, the cast gives null and reading
				// Key throws; OnClosing turns that into a message.
				return ((KeyInfo)comboBoxKeys.SelectedItem).Key;
			}
		}

		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);
			// Widens the drop-down to the widest key text in the dialog font; the width only ever
			// grows.
			using (var g = CreateGraphics())
				foreach (var i in comboBoxKeys.Items) {
					var width = (int)g.MeasureString(i.ToString(), Font).Width;
					if (comboBoxKeys.DropDownWidth < width) comboBoxKeys.DropDownWidth = width;
				}
		}
		/// <summary>
		/// On OK, any exception raised while building SelectedKey keeps the dialog open and shows
		/// its message.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e) {
			if (DialogResult == System.Windows.Forms.DialogResult.OK) {
				try {
					// The value is discarded; reading the property is the whole check.
					var key = SelectedKey;
				} catch (Exception ex) {
					e.Cancel = true;
					MessageBox.Show(this, ex.Message, ResourceStrings.c1c7201f543b17397af1fd156f77f0f93(3436), MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
			}
			base.OnClosing(e);
		}

		protected override void OnClosed(EventArgs e) {
			base.OnClosed(e);
			// Example: three stored keys, the second selected with stored entry checked: the first
			// and third are wiped. DialogResult is not checked here, so Cancel keeps the selected
			// stored key as well.
			foreach (var i in comboBoxKeys.Items) {
				// The stored key the user accepted is kept for the caller; every other stored key
				// is wiped, and all of them are wiped when a manual key was used.
				if (comboBoxKeys.SelectedItem == i && !radioButtonManualKey.Checked) continue;
				Utils.WipeKey(((KeyInfo)i).Key);
			}
		}

		/// <summary>
		/// Converts the selected wrapper item back to the enum value.
		/// </summary>
		private EncryptionAlgorithm SelectedAlgorithm { get { return (EncryptionAlgorithm)(EncryptionAlgorithmWrapper)comboBoxAlgorithm.SelectedItem; } }

		/// <summary>
		/// Lengths are counted in hex characters, two per byte: Aes128 takes a 16-byte key (32
		/// characters), Aes256 a 32-byte key (64). Only Aes256 takes a 16-byte IV (32 characters);
		/// 0 means no IV, which leaves the IV box disabled and always valid.
		/// </summary>
		private int KeyLength { get { switch (SelectedAlgorithm) { case EncryptionAlgorithm.AES_128_ECB: return 2 * 16; case EncryptionAlgorithm.AES_256_CBC: return 4 * 16; default: return 0; } } }
		private int IVLength { get { switch (SelectedAlgorithm) { case EncryptionAlgorithm.AES_128_ECB: return 0; case EncryptionAlgorithm.AES_256_CBC: return 2 * 16; default: return 0; } } }

		/// <summary>
		/// Any edit made by the user selects manual entry. Example: with AES_256_CBC, a
		/// 64-character key and a 31-character IV make test2 false, so the IV box shows the length
		/// message and OK stays disabled.
		/// </summary>
		private void textBoxHex_TextChanged(object sender, EventArgs e) {
			if (autoTrigger) return;
			radioButtonManualKey.Checked = true;
			var test1 = textBoxKey.TextLength == KeyLength;
			var test2 = IVLength == 0 || textBoxIV.TextLength == IVLength;
			Func<char, bool> isHexDigit = c => char.IsDigit(c) || (c >= 'A' && c <= 'F') || (c >= 'a' && c <= 'f');
			var test3 = textBoxKey.Text.All(isHexDigit);
			var test4 = textBoxIV.Text.All(isHexDigit);
			// An empty box gets no length error; the length message shows only when text is
			// present and has the wrong length.
			errorProvider.SetError(textBoxKey, textBoxKey.TextLength == 0 || test1 ? !test3 ? ResourceStrings.c1c7201f543b17397af1fd156f77f0f93(3463) : ResourceStrings.c1c7201f543b17397af1fd156f77f0f93(3648) : ResourceStrings.c1c7201f543b17397af1fd156f77f0f93(3572));
			errorProvider.SetError(textBoxIV, textBoxIV.TextLength == 0 || test2 ? !test4 ? ResourceStrings.c1c7201f543b17397af1fd156f77f0f93(3609) : ResourceStrings.c1c7201f543b17397af1fd156f77f0f93(3787) : ResourceStrings.c1c7201f543b17397af1fd156f77f0f93(3716));
			// An empty key box shows no error but still fails test1, because KeyLength is 32 or
			// 64. For AES_128_ECB the IV length is 0, so test2 holds for any IV text.
			buttonOK.Enabled = test1 && test2 && test3 && test4;
		}

		private void ShowKey(Key key) {
			// This suppresses the TextChanged handler, so filling the boxes from a stored key does
			// not switch to manual entry.
			autoTrigger = true;
			// The algorithm is set before the text because its change handler resets both boxes.
			comboBoxAlgorithm.SelectedItem = new EncryptionAlgorithmWrapper(key.Algorithm);
			textBoxKey.Text = Utils.ToHexString(key.Value);
			textBoxIV.Text = Utils.ToHexString(key.IV);
			// MaxLength limits only what is typed, so text already set is not cut.
			UpdateMaxLengths();
			// OK is enabled without the TextChanged checks, which were suppressed.
			buttonOK.Enabled = true;
			autoTrigger = false;
		}

		private void UpdateMaxLengths() {
			textBoxKey.MaxLength = KeyLength;
			textBoxIV.MaxLength = IVLength;
		}

		private void LoadSelectedStoredKey() {
			// A null selection, such as an alias with no match, leaves the boxes as they are.
			if (!(comboBoxKeys.SelectedItem is KeyInfo)) return;
			var keyInfo = (KeyInfo)comboBoxKeys.SelectedItem;
			ShowKey(keyInfo.Key);
			// Checking stored entry unchecks manual entry, which raises
			// radioButtonManualKey_CheckedChanged and calls back here; the guard ends that second
			// pass.
			if (!radioButtonStoredKey.Checked) radioButtonStoredKey.Checked = true;
		}

		/// <summary>
		/// While the list is open, this waits so that scrolling through it does not load every key.
		/// </summary>
		private void comboBoxKeys_SelectedIndexChanged(object sender, EventArgs e) { if (!comboBoxKeys.DroppedDown) LoadSelectedStoredKey(); }
		/// <summary>
		/// Wired only to the manual button, yet it runs on both switches, because checking one
		/// button unchecks the other.
		/// </summary>
		private void radioButtonManualKey_CheckedChanged(object sender, EventArgs e) {
			bool storedKey = radioButtonStoredKey.Checked;
			comboBoxKeys.Enabled = storedKey;
			if (storedKey) LoadSelectedStoredKey();
		}

		private void textBoxHex_KeyPress(object sender, KeyPressEventArgs e) {
			// Upper-casing lets a-f pass the A-F test.
			var c = char.ToUpper(e.KeyChar);
			// Control characters pass so Backspace and clipboard shortcuts still work; pasted text
			// is not filtered here, so TextChanged checks the hex digits again.
			if (char.IsControl(c) || char.IsDigit(c) || (c >= 'A' && c <= 'F')) return;
			e.Handled = true;
		}

		private void comboBoxAlgorithm_SelectedIndexChanged(object sender, EventArgs e) {
			// Both boxes change here, which raises TextChanged and so selects manual entry unless
			// autoTrigger is set. The IV box is disabled for AES_128_ECB, which takes no IV.
			if (!comboBoxAlgorithm.DroppedDown) {
				textBoxKey.Text = ResourceStrings.c1c7201f543b17397af1fd156f77f0f93(1414);
				textBoxIV.Text = ResourceStrings.c1c7201f543b17397af1fd156f77f0f93(1414);
				textBoxIV.Enabled = !(SelectedAlgorithm == EncryptionAlgorithm.AES_128_ECB);
				UpdateMaxLengths();
			}
		}

		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// buttonOK starts disabled; it is enabled only by textBoxHex_TextChanged or ShowKey.
		/// </summary>
		private void InitializeComponent() {
			this.comboBoxKeys = new System.Windows.Forms.ComboBox();
			this.radioButtonStoredKey = new System.Windows.Forms.RadioButton();
			this.radioButtonManualKey = new System.Windows.Forms.RadioButton();
			this.comboBoxAlgorithm = new System.Windows.Forms.ComboBox();
			this.textBoxKey = new System.Windows.Forms.TextBox();
			this.textBoxIV = new System.Windows.Forms.TextBox();
			this.labelHint = new System.Windows.Forms.Label();
			System.Windows.Forms.Label label1;
			System.Windows.Forms.Label label3;
			System.Windows.Forms.Label label4;
			System.Windows.Forms.Label label5;
			label1 = new System.Windows.Forms.Label();
			label3 = new System.Windows.Forms.Label();
			label4 = new System.Windows.Forms.Label();
			label5 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// buttonOK
			// 
			this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonOK.Enabled = false;
			this.buttonOK.Location = new System.Drawing.Point(132, 232);
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCancel.Location = new System.Drawing.Point(222, 232);
			// 
			// buttonHelp
			// 
			this.buttonHelp.Location = new System.Drawing.Point(4, 227);
			// 
			// label1
			// 
			label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			label1.Location = new System.Drawing.Point(12, 14);
			label1.Name = ResourceStrings.c1c7201f543b17397af1fd156f77f0f93(1330);
			label1.Size = new System.Drawing.Size(285, 31);
			label1.TabIndex = 0;
			label1.Text = ResourceStrings.c1c7201f543b17397af1fd156f77f0f93(3751);
			// 
			// label3
			// 
			label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			label3.AutoSize = true;
			label3.FlatStyle = System.Windows.Forms.FlatStyle.System;
			label3.Location = new System.Drawing.Point(12, 161);
			label3.Name = ResourceStrings.c1c7201f543b17397af1fd156f77f0f93(3887);
			label3.Size = new System.Drawing.Size(57, 13);
			label3.TabIndex = 7;
			label3.Text = ResourceStrings.c1c7201f543b17397af1fd156f77f0f93(3900);
			// 
			// label4
			// 
			label4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			label4.AutoSize = true;
			label4.FlatStyle = System.Windows.Forms.FlatStyle.System;
			label4.Location = new System.Drawing.Point(12, 191);
			label4.Name = ResourceStrings.c1c7201f543b17397af1fd156f77f0f93(3923);
			label4.Size = new System.Drawing.Size(41, 13);
			label4.TabIndex = 9;
			label4.Text = ResourceStrings.c1c7201f543b17397af1fd156f77f0f93(3936);
			// 
			// label5
			// 
			label5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			label5.AutoSize = true;
			label5.FlatStyle = System.Windows.Forms.FlatStyle.System;
			label5.Location = new System.Drawing.Point(12, 129);
			label5.Name = ResourceStrings.c1c7201f543b17397af1fd156f77f0f93(1380);
			label5.Size = new System.Drawing.Size(105, 13);
			label5.TabIndex = 5;
			label5.Text = ResourceStrings.c1c7201f543b17397af1fd156f77f0f93(3953);
			// 
			// comboBoxKeys
			// 
			this.comboBoxKeys.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.comboBoxKeys.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxKeys.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.comboBoxKeys.FormattingEnabled = true;
			this.comboBoxKeys.Location = new System.Drawing.Point(105, 57);
			this.comboBoxKeys.Name = ResourceStrings.c1c7201f543b17397af1fd156f77f0f93(3998);
			this.comboBoxKeys.Size = new System.Drawing.Size(192, 21);
			this.comboBoxKeys.TabIndex = 3;
			this.comboBoxKeys.SelectedIndexChanged += new System.EventHandler(this.comboBoxKeys_SelectedIndexChanged);
			// 
			// radioButtonStoredKey
			// 
			this.radioButtonStoredKey.AutoSize = true;
			this.radioButtonStoredKey.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.radioButtonStoredKey.Location = new System.Drawing.Point(15, 58);
			this.radioButtonStoredKey.Name = ResourceStrings.c1c7201f543b17397af1fd156f77f0f93(4023);
			this.radioButtonStoredKey.Size = new System.Drawing.Size(90, 18);
			this.radioButtonStoredKey.TabIndex = 1;
			this.radioButtonStoredKey.TabStop = true;
			this.radioButtonStoredKey.Text = ResourceStrings.c1c7201f543b17397af1fd156f77f0f93(4062);
			this.radioButtonStoredKey.UseVisualStyleBackColor = true;
			// 
			// radioButtonManualKey
			// 
			this.radioButtonManualKey.AutoSize = true;
			this.radioButtonManualKey.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.radioButtonManualKey.Location = new System.Drawing.Point(15, 94);
			this.radioButtonManualKey.Name = ResourceStrings.c1c7201f543b17397af1fd156f77f0f93(4091);
			this.radioButtonManualKey.Size = new System.Drawing.Size(86, 18);
			this.radioButtonManualKey.TabIndex = 2;
			this.radioButtonManualKey.TabStop = true;
			this.radioButtonManualKey.Text = ResourceStrings.c1c7201f543b17397af1fd156f77f0f93(4126);
			this.radioButtonManualKey.UseVisualStyleBackColor = true;
			this.radioButtonManualKey.CheckedChanged += new System.EventHandler(this.radioButtonManualKey_CheckedChanged);
			// 
			// comboBoxAlgorithm
			// 
			this.comboBoxAlgorithm.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxAlgorithm.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.comboBoxAlgorithm.FormattingEnabled = true;
			this.comboBoxAlgorithm.Location = new System.Drawing.Point(132, 126);
			this.comboBoxAlgorithm.Name = ResourceStrings.c1c7201f543b17397af1fd156f77f0f93(4149);
			this.comboBoxAlgorithm.Size = new System.Drawing.Size(120, 21);
			this.comboBoxAlgorithm.TabIndex = 6;
			this.comboBoxAlgorithm.SelectedIndexChanged += new System.EventHandler(this.comboBoxAlgorithm_SelectedIndexChanged);
			// 
			// textBoxKey
			// 
			this.textBoxKey.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.textBoxKey.Location = new System.Drawing.Point(75, 158);
			this.textBoxKey.Name = ResourceStrings.c1c7201f543b17397af1fd156f77f0f93(4184);
			this.textBoxKey.Size = new System.Drawing.Size(222, 20);
			this.textBoxKey.TabIndex = 8;
			this.textBoxKey.TextChanged += new System.EventHandler(this.textBoxHex_TextChanged);
			this.textBoxKey.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxHex_KeyPress);
			// 
			// textBoxIV
			// 
			this.textBoxIV.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.textBoxIV.Location = new System.Drawing.Point(75, 188);
			this.textBoxIV.Name = ResourceStrings.c1c7201f543b17397af1fd156f77f0f93(4209);
			this.textBoxIV.Size = new System.Drawing.Size(222, 20);
			this.textBoxIV.TabIndex = 10;
			this.textBoxIV.TextChanged += new System.EventHandler(this.textBoxHex_TextChanged);
			this.textBoxIV.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxHex_KeyPress);
			// 
			// labelHint
			// 
			this.labelHint.AutoSize = true;
			this.labelHint.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.labelHint.Location = new System.Drawing.Point(106, 81);
			this.labelHint.Name = ResourceStrings.c1c7201f543b17397af1fd156f77f0f93(4228);
			this.labelHint.Size = new System.Drawing.Size(196, 13);
			this.labelHint.TabIndex = 4;
			this.labelHint.Text = ResourceStrings.c1c7201f543b17397af1fd156f77f0f93(4269);
			this.labelHint.Visible = false;
			// 
			// KeyEntryDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(309, 262);
			this.Controls.Add(this.labelHint);
			this.Controls.Add(this.textBoxIV);
			this.Controls.Add(this.textBoxKey);
			this.Controls.Add(this.comboBoxAlgorithm);
			this.Controls.Add(this.radioButtonManualKey);
			this.Controls.Add(this.radioButtonStoredKey);
			this.Controls.Add(label4);
			this.Controls.Add(label5);
			this.Controls.Add(label3);
			this.Controls.Add(this.comboBoxKeys);
			this.Controls.Add(label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
			this.Name = ResourceStrings.c1c7201f543b17397af1fd156f77f0f93(4350);
			this.helpProvider.SetShowHelp(this, true);
			this.ShowInTaskbar = true;
			this.Text = ResourceStrings.c1c7201f543b17397af1fd156f77f0f93(4387);
			this.Controls.SetChildIndex(label1, 0);
			this.Controls.SetChildIndex(this.buttonOK, 0);
			this.Controls.SetChildIndex(this.buttonCancel, 0);
			this.Controls.SetChildIndex(this.buttonHelp, 0);
			this.Controls.SetChildIndex(this.comboBoxKeys, 0);
			this.Controls.SetChildIndex(label3, 0);
			this.Controls.SetChildIndex(label5, 0);
			this.Controls.SetChildIndex(label4, 0);
			this.Controls.SetChildIndex(this.radioButtonStoredKey, 0);
			this.Controls.SetChildIndex(this.radioButtonManualKey, 0);
			this.Controls.SetChildIndex(this.comboBoxAlgorithm, 0);
			this.Controls.SetChildIndex(this.textBoxKey, 0);
			this.Controls.SetChildIndex(this.textBoxIV, 0);
			this.Controls.SetChildIndex(this.labelHint, 0);
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
