using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Pritatro.Brivenex.TboxCommon.UI.CommunicationBar
{
    /// <summary>
    /// Communication state shown by <see cref="CommAnimation"/>.
    /// </summary>
    public enum CommStatus
    {
        Off,
        Waiting,
        On
    }

    /// <summary>
    /// One communication link of a site, as listed in the communication bar.
    /// </summary>
    [Serializable]
    public sealed class LinkItem
    {
        public string Name { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}

namespace Pritatro.Brivenex.TboxCommon
{
    /// <summary>
    /// Carries whether the site the settings button belongs to communicates securely.
    /// </summary>
    public sealed class SecuritySettingEventArgs : EventArgs
    {
        public SecuritySettingEventArgs(bool securedComm)
        {
            SecuredComm = securedComm;
        }

        public bool SecuredComm { get; }
    }

    /// <summary>
    /// The bar that picks the communication link of a site and opens its communication security
    /// settings. The link chosen last for each site is remembered for the session.
    /// </summary>
    public class CommunicationBar : UserControl
    {
        private static readonly Dictionary<int, int> savedLinks = new Dictionary<int, int>();
        private readonly ComboBox comboLinks;
        private readonly Button buttonSettings;
        private STSAppData.Site site;

        /// <summary>
        /// Raised by the settings button of any bar; the sender is the button.
        /// </summary>
        public static event EventHandler<SecuritySettingEventArgs> SettingsClicked;

        /// <summary>
        /// True while the communication settings are overridden by hand; the settings button is
        /// then shown in bold.
        /// </summary>
        public static bool IsCommSettingsOverridden { get; set; }

        /// <summary>
        /// Zero-based index of the link last chosen for the site, or -1 if none was chosen.
        /// </summary>
        public static int SavedLinkForSite(int siteID)
        {
            lock (savedLinks)
                return savedLinks.TryGetValue(siteID, out var index) ? index : -1;
        }

        public CommunicationBar()
        {
            comboLinks = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(2, 2), Width = 160 };
            buttonSettings = new Button { Text = "...", Location = new Point(166, 1), Size = new Size(28, 23) };
            comboLinks.SelectedIndexChanged += (sender, e) =>
            {
                if (site != null)
                    lock (savedLinks)
                        savedLinks[site.ID] = comboLinks.SelectedIndex;
            };
            buttonSettings.Click += (sender, e) =>
            {
                SettingsClicked?.Invoke(buttonSettings, new SecuritySettingEventArgs(site != null && site.SecuredMdlc));
                buttonSettings.Font = new Font(Font, IsCommSettingsOverridden ? FontStyle.Bold : FontStyle.Regular);
            };
            Controls.Add(comboLinks);
            Controls.Add(buttonSettings);
            Size = new Size(196, 26);
        }

        /// <summary>
        /// The site whose links the bar lists.
        /// </summary>
        public STSAppData.Site Site
        {
            get { return site; }
            set
            {
                site = value;
                comboLinks.Items.Clear();
                if (site == null || site.LinkItems == null)
                    return;
                comboLinks.Items.AddRange(site.LinkItems.ToArray());
                if (site.SavedLink >= 0 && site.SavedLink < comboLinks.Items.Count)
                    comboLinks.SelectedIndex = site.SavedLink;
            }
        }
    }
}
