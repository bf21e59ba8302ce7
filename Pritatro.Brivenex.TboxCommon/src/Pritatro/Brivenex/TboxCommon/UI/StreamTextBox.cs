/*
 * Read-only multiline text box that shows whatever is written to its Writer. Writes go into the
 * StringWriter buffer under a lock and then ask for a refresh. A refresh requested within 100 ms
 * of the last one is deferred and later runs from Application.Idle. A refresh requested from
 * another thread is marshalled to the UI thread with Invoke.
 */
using System;
using System.Text;
using System.IO;
using System.Windows.Forms;

namespace Pritatro.Brivenex.TboxCommon.UI {
	/// <summary>
	/// Summary description for StreamTextBox.
	/// </summary>
	public class StreamTextBox : TextBox {
		private readonly TextBoxWriter writer;

		public StreamTextBox()
			: base() {
			InitializeComponent();
			writer=new TextBoxWriter(this);
		}
		
		private void InitializeComponent() {
			//
			// The contents of the text box will be displayed in multiple lines.
			//
			this.Multiline = true;
			this.ReadOnly = true;
			this.ScrollBars = ScrollBars.Vertical;
		}

		#region Clean up
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			writer.DisposeWriter(disposing);
			base.Dispose(disposing);
		}
		#endregion

		public TextWriter Writer {
			get {
				return writer;
			}
		}

		public int TextLimit {
			set {
				writer.TextLimit=value;
			}
		}

		public new void Clear() {
			// The lock is the same one the writer takes, so a concurrent write cannot land in the
			// middle of the reset.
			lock(writer.GetStringBuilder())
				writer.GetStringBuilder().Length=0;
			base.Clear();
		}

		public void Flush() {
			writer.UpdateText();
		}

		private sealed class TextBoxWriter : StringWriter {
			private readonly TextBox textBox;

			private int lastUpdateAt;
			private bool updatePending;
			private const uint minUpdateDelta=100;
			private int textSizeLimit=60000;

			public TextBoxWriter(TextBox textBox) : base() {
				this.textBox=textBox;
				Application.Idle+=textBox_Idle;
			}

			internal void DisposeWriter(bool disposing) {
				Dispose(disposing);
			}

			protected override void Dispose(bool disposing) {
				// Application.Idle is static, so the handler must be removed or the writer and its
				// text box stay referenced.
				Application.Idle-=textBox_Idle;
				base.Dispose(disposing);
			}

			public int TextLimit {
				set {
					textSizeLimit=value;
				}
			}

			public void UpdateText() {
				// Inside the 100 ms window only the flag is set, so Flush or the next Idle event
				// repaints later.
				if(Environment.TickCount-lastUpdateAt<minUpdateDelta) {
					updatePending=true;
					return;
				}

				if(textBox.InvokeRequired) {
					textBox.Invoke(new MethodInvoker(UpdateText));
					return;
				}

				lastUpdateAt=Environment.TickCount;
				updatePending=false;

				int selStart=textBox.SelectionStart;
				int selLength=textBox.SelectionLength;

				// An unfocused box always follows new text, while a focused one does so only if
				// the caret was at the end.
				bool scrollToEnd=textBox.Focused ? selStart==textBox.TextLength : true;

				StringBuilder sb=GetStringBuilder();

				string text;
				lock(sb) {
					// Past the limit, half the limit's worth of the oldest characters is dropped:
					// with a limit of 60000, a 60010-character buffer keeps its last 30010.
					if(sb.Length>textSizeLimit)
						sb.Remove(0,textSizeLimit/2);
					text=sb.ToString();
				}

				textBox.Text=text;

				if(scrollToEnd) {// in case move it to end so we scroll continuesly
					textBox.SelectionLength=0;
					textBox.SelectionStart=textBox.TextLength;
					textBox.ScrollToCaret();
				} else {
					// restore selection
					textBox.SelectionLength=selLength;
					textBox.SelectionStart=selStart;
				}

				// If the box sits on a tab page, each refresh brings that page to the front.
				TabPage page=textBox.Parent as TabPage;

				if(page!=null)
					((TabControl)page.Parent).SelectedTab=page;
			}

			public override void Write(char val) {
				lock(GetStringBuilder())
					base.Write(val);
				UpdateText();
			}

			public override void Write(string val) {
				lock(GetStringBuilder())
					base.Write(val);
				UpdateText();
			}

			public override void Write(char[] buffer,int index,int count) {
				lock(GetStringBuilder())
					base.Write(buffer,index,count);
				UpdateText();
			}

			#region Message pump
			private void textBox_Idle(object sender,EventArgs e) {
				if(updatePending)
					UpdateText();
			}
			#endregion
		}
	}
}
