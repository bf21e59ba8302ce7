// Example caller of the Pritatro security client (041) and TboxCommon (042/043), through their
// public members, against the security service stand-in (stubs/SecService) on this machine.
using System;
using System.Windows.Forms;
using Pritatro.Brivenex.SecClient;
using Pritatro.Brivenex.TboxCommon.Security;
using Pritatro.Brivenex.TboxCommon.UI;

static class Program
{
    [STAThread]
    static void Main()
    {
        // The stand-in checks no password, and ProtectedString needs Windows, so none is given.
        // A new security database, whose administrator is signed in; then closed and signed in again.
        SecurityProvider.Instance.CreateSecurity("admin", null, null, null);
        SecurityProvider.DisposeCurrentSession();
        SecurityProvider.Instance.Login("admin", null, null, null, null);
        var session = SecurityProvider.CurrentSession;
        Console.WriteLine("Signed in as " + session.UserName);

        var policy = session.Policy;
        Console.WriteLine("Policy: passwords of at least " + policy.PassMinLength + " characters, history " + policy.PassHistoryDepth);

        var keys = session.Keys[StsKeyType.MDLC];
        keys.GenerateAll(3, "key{0}", 1, DateTime.Today, TimeSpan.FromDays(30), true);
        foreach (var key in keys)
            Console.WriteLine("Key " + key.Alias + ": " + key.Value.Length + " bytes, expires " + key.Expiration.ToShortDateString());

        using (var dialog = new TextDialog { Title = "Note", LabelText = "Note for " + session.UserName + ":", Multiline = false })
        using (var timer = new Timer { Interval = 3000 })
        {
            // The dialog closes itself after three seconds.
            timer.Tick += (sender, e) => dialog.Close();
            dialog.Shown += (sender, e) => timer.Start();
            Console.WriteLine("TextDialog closed: " + dialog.ShowDialog());
        }
        SecurityProvider.OnProjectClosed();
    }
}
