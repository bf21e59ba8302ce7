/*
 * Runs WinForms dialogs and controls without a real screen. For the whole TextDialogTests class,
 * DisplayFixture starts Xvfb only on Unix when DISPLAY is unset. The TextDialog test shows its
 * modal dialog on a separate STA thread and drives it from the Shown event, passing results and
 * any exception back through captured locals. The other tests build controls without showing them
 * and read their state directly.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using Pritatro.Brivenex.TboxCommon.UI;
using Xunit;

namespace Pritatro.Brivenex.TboxCommon.Tests
{
    /// <summary>
    /// WinForms needs an X display under Mono. Without DISPLAY, a private Xvfb serves the tests of
    /// this class and is stopped after them.
    /// </summary>
    public sealed class DisplayFixture : IDisposable
    {
        /// <summary>
        /// Null when a display was already set or the platform is not Unix; Dispose checks for
        /// that.
        /// </summary>
        private readonly Process xvfb;

        public DisplayFixture()
        {
            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")) || Environment.OSVersion.Platform != PlatformID.Unix)
                return;
            // Xvfb picks a free display and writes its number once it takes connections. With
            // -noreset it does not restart when GDI+'s first connection closes, which would drop
            // WinForms' own connection made meanwhile.
            xvfb = Process.Start(new ProcessStartInfo("Xvfb", "-displayfd 1 -noreset -screen 0 800x600x24 -nolisten tcp") { UseShellExecute = false, RedirectStandardOutput = true });
            // ReadLine blocks until Xvfb prints its display number, so DISPLAY is set process-wide
            // before any test creates a control.
            Environment.SetEnvironmentVariable("DISPLAY", ":" + xvfb.StandardOutput.ReadLine());
        }

        public void Dispose()
        {
            // Kills only a server this fixture started, and only if it is still running.
            if (xvfb != null && !xvfb.HasExited)
                xvfb.Kill();
        }
    }

    public class TextDialogTests : IClassFixture<DisplayFixture>
    {
        [Fact]
        public void OkIsRefusedWhileTheFieldIsEmptyOrBlank()
        {
            // Each flag starts at the value the test expects it not to end with, so the asserts
            // fail if the Shown handler never ran.
            bool okWhenEmpty = true, openAfterClick = false, okWhenBlank = true;
            DialogResult result = DialogResult.None;
            string entered = null;
            Exception failure = null;
            // ShowDialog blocks in its own message loop, so the dialog runs on a separate thread
            // and the Shown handler drives it from inside that loop.
            var ui = new Thread(() =>
            {
                try
                {
                    using (var dialog = new TextDialog { Title = "Site", LabelText = "Site name:", Multiline = false })
                    {
                        dialog.Shown += (sender, e) =>
                        {
                            var ok = (Button)dialog.Controls["buttonOK"];
                            okWhenEmpty = ok.Enabled;
                            // OK is disabled at this point, so PerformClick does nothing and the
                            // dialog must stay open with no result.
                            ok.PerformClick();
                            openAfterClick = dialog.Visible && dialog.DialogResult == DialogResult.None;
                            // Spaces and a line break alone still count as blank; the test writes
                            // the entry field through dialog.Text, which the last assert reads
                            // back.
                            dialog.Text = "  \r\n ";
                            okWhenBlank = ok.Enabled;
                            dialog.Text = "Pump 3";
                            // Now OK is enabled, so the click closes the dialog and ShowDialog
                            // returns DialogResult.OK.
                            ok.PerformClick();
                        };
                        result = dialog.ShowDialog();
                        entered = dialog.Text;
                    }
                }
                catch (Exception e)
                {
                    // Kept and asserted null on the test thread, so an exception inside the dialog
                    // fails the test instead of being lost on this thread.
                    failure = e;
                }
            });
            // WinForms needs a single-threaded apartment on the thread that runs its message loop.
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            // The timeout turns a dialog that never closes into a failure instead of a hung run.
            Assert.True(ui.Join(TimeSpan.FromSeconds(60)), "The dialog did not close.");
            Assert.Null(failure);

            Assert.False(okWhenEmpty);
            Assert.True(openAfterClick);
            Assert.False(okWhenBlank);
            Assert.Equal(DialogResult.OK, result);
            Assert.Equal("Pump 3", entered);
        }

        [Fact]
        public void VerifyPasswordEnablesOkOnlyWhileBothFieldsAreFilled()
        {
            using (var dialog = new VerifyPassword("Sign in"))
            {
                // Child controls are found by their Name through the Controls indexer.
                var ok = dialog.Controls["buttonOK"];
                dialog.Controls["m_userName"].Text = "admin";
                // With only the user name filled OK stays off, and clearing the name later turns
                // it off again even with a password present.
                Assert.False(ok.Enabled);
                dialog.Controls["m_password"].Text = "secret";
                Assert.True(ok.Enabled);
                dialog.Controls["m_userName"].Text = "";
                Assert.False(ok.Enabled);
            }
        }

        [Fact]
        public void AnInt32GridColumnShowsWholeNumbersUnderItsHeader()
        {
            using (var grid = new CalviVeltrol())
            {
                grid.AddColumn("Flow", null, GridColumnType.Int32, false);
                // A double placed in an Int32 column is shown as a whole number with no decimals.
                grid.AddRow(new object[] { 1234.0 });
                Assert.Equal("1234", grid.GetCellText(0, 0));
            }
        }

        [Fact]
        public void AnIpCellEditsAStoredAddressAndCommitsItUnchanged()
        {
            var cell = new CalviVeltrol.MaskCellTypeIP();
            // The editor control exists only for the round trip and is disposed after it;
            // SetEditorValue and GetEditorValue go through it.
            using (cell.GetEditorControl(null, 1f))
            {
                // AddrToInt turns the parsed address into the int form that the cell stores.
                int stored = CalviVeltrol.MaskCellTypeIP.AddrToInt(System.Net.IPAddress.Parse("192.168.1.20"));
                cell.SetEditorValue(stored);
                Assert.Equal(stored, cell.GetEditorValue());
            }
        }

        [Fact]
        public void AClearedUIntBoxReadsAsZero()
        {
            using (var box = new UIntTextBox { Value = 42 })
            {
                // Clearing the text resets Value to 0 instead of keeping 42.
                box.Text = "";
                Assert.Equal(0u, box.Value);
            }
        }
    }
}
