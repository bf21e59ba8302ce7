/*
 * Keeps one process-wide security provider that opens or creates security sessions, binds them to
 * the current thread's StsPrincipal, and holds the legacy MDLC and site-configuration passwords
 * with their CRC16 values in static fields. Login and CreateSecurity build a SecSession through
 * RetryOnceIfServiceWasDown, and BindToSession then attaches it to the thread principal or to a
 * new principal that is also kept as _defaultPrincipal. The static session queries fall back to
 * that default principal whenever the thread's principal is not an StsPrincipal. The password
 * setters compute CRCs through the native tbco310 library and raise MdlcPasswordChanged. The
 * static constructor wires the communication bar's settings button to the override dialog.
 */
using App.Integrity;
using Pritatro.Brivenex.TboxCommon;
using Pritatro.Brivenex.TboxCommon.Security;
using Pritatro.Brivenex.TboxCommon.UI;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Principal;
using System.ServiceModel;
using System.ServiceProcess;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace Pritatro.Brivenex.SecClient
{
    #region SessionFactory

    /// <summary>
    /// With ClassInterfaceType.None, COM clients reach this class only through ISecurityProvider.
    /// </summary>
    [ComVisible(true), Guid("E531280F-C028-43F7-9C50-A3EE84689B83"), ClassInterface(ClassInterfaceType.None)]
    [Serializable]
    public sealed class SecurityProvider : ISecurityProvider
    {
        #region Globals

        /// <summary>
        /// Lazy&lt;T&gt; built from a factory alone uses thread-safe initialization, so concurrent
        /// first reads of Instance still create just one provider.
        /// </summary>
        private static readonly Lazy<SecurityProvider> _instanceProvider = new Lazy<SecurityProvider>(
                   () => new SecurityProvider());

        static SecurityProvider()
        {
            // A static constructor runs before the first use of any static member, so the settings
            // button handler is attached before any session or password code runs.
            SetSettingsButtonHandler();
        }

        public static ISecurityProvider Instance { get { return _instanceProvider.Value; } }

        /// <summary>
        /// Get session from current principal. If current principal is not a StsPrincipal,
        /// we cannot use this principal so we switch to a pre-configured default which has no session (and is forever immutable)
        /// </summary>
        static internal ISession CurrentSessionRaw
        {
            get
            {
                // A principal of any other type, or no principal at all, falls through to the
                // shared default, and the result is null when neither exists.
                var princ = Thread.CurrentPrincipal as StsPrincipal;
                if (princ == null)
                    princ = _defaultPrincipal;
                return princ != null ? princ.Session : null;
            }
        }
        /// <summary>
        /// Assigned only in BindToSession, when binding happens on a thread whose principal is not
        /// an StsPrincipal. It then serves every thread without its own StsPrincipal.
        /// </summary>
        static private StsPrincipal _defaultPrincipal;

        public const int MAX_AUTH_SERVERS_POSSIBLE_WITH_UNIQUE_M2M_CREDENTIALS = 2;
        public const int M2M_CREDENTIALS_UNIQUE_VAL = 1;
        public const int M2M_CREDENTIALS_COMMON_VAL = 0;

        /// <summary>
        /// Values of the policy's M2M credentials management parameter.
        /// </summary>
        public static class SecurityPolicyRecord
        {
            /// <summary>
            /// Disabled equals M2M_CREDENTIALS_COMMON_VAL (0), meaning one common M2M user for
            /// every site.
            /// </summary>
            public static class UserM2MAuthCredentialsMgmtType
            {
                /// <summary>One common M2M user for every site.</summary>
                public const int Disabled = M2M_CREDENTIALS_COMMON_VAL;
            }
        }

        #endregion

        #region Current session

        public static ISession CurrentSession
        {
            get 
            {
                // Returns null when no principal or session exists, so callers never receive a
                // session from a principal that reports itself empty.
                if (IsSessionNull)
                    return null;

                var sess = CurrentSessionRaw as SecSession;
                // For SecSession instances, CheckForInvalidBrivenexInstance runs on every read
                // before the session is returned.
                if(sess != null) sess.CheckForInvalidBrivenexInstance();
                return CurrentSessionRaw;
            }
        }

        #endregion

        #region Static queries

        // Returns 'true' if no principal or no session is bound to the current thread.
        public static bool IsSessionNull
        {
            get 
            {
                // Uses the same fallback to _defaultPrincipal as CurrentSessionRaw, but it also
                // asks the principal itself whether its session is null.
                var p = Thread.CurrentPrincipal as StsPrincipal ?? _defaultPrincipal;
                return p == null || p.IsSessionNull;
            }
        }

        public static bool IsValidSession
        {
            get 
            {
                var sess = CurrentSessionRaw;
                // A session counts as valid only if it exists and reports IsOpen, so a disposed or
                // closed session gives false.
                return sess != null ? sess.IsOpen : false;
            }
        }

        #endregion

        public static void DisposeCurrentSession()
        {
            // Only SecSession instances are disposed. The principal keeps referring to the
            // disposed session until another one is bound.
            var sess = CurrentSessionRaw as SecSession;
            if (sess != null)
                sess.Dispose();
        }

        /// <summary>
        /// Clearing the override first also resets the communication bar's override flag and raises
        /// MdlcPasswordChanged before SecSession.ProjectClosed runs.
        /// </summary>
        public static void OnProjectClosed()
        {
            // Reset any static legacy password override, so it does not contaminate
            // the next open project.
            ClearLegacyPasswordOverride();

            SecSession.ProjectClosed();
        }

        #region Events

        [field: NonSerialized]
        public static event EventHandler SessionDown;
        [field: NonSerialized]
        public static event EventHandler SessionCreated;
        /// <summary>
        /// These events are static, so they are raised with a null sender.
        /// </summary>
        private static void OnSessionCreated()
        {
            if (SessionCreated != null) SessionCreated(null, EventArgs.Empty);
        }

        [field: NonSerialized]
        public static event EventHandler MdlcPasswordChanged;
        private static void OnMdlcPasswordChanged()
        {
            if (MdlcPasswordChanged != null) MdlcPasswordChanged(null, EventArgs.Empty);
        }

        #endregion

        public static bool HasPermissions(StsPermission permission, int siteID)
        {
            // The && short-circuits, so CurrentSession is never read while no session is bound.
            // The permission is cast to a StsPermissionSet for the session's check.
            return !SecurityProvider.IsSessionNull
                && SecurityProvider.CurrentSession.HasPermissions((StsPermissionSet)permission, siteID);
        }

        #region Login

        public ISession GetCurrentSession()
        {
            return CurrentSession;
        }

        public void Login(string userName, ProtectedString password, string projectPath, string auditLogFileName, byte[] projectSalt, ProtectedString newPassword = null)
        {
            // Login is allowed only when no session is bound or the bound one is still open. A
            // bound but closed session makes it throw.
            if (!SecurityProvider.IsSessionNull && !SecurityProvider.IsValidSession)
                throw new InvalidOperationException(ResourceStrings.GetString(7003));
            // The new session is opened before the current one is disposed, so a failed open
            // leaves the existing session in place.
            SecSession session = (SecSession)Open(userName, password, projectPath, auditLogFileName, projectSalt, newPassword);
            DisposeCurrentSession();
            // The authorization check runs after the old session is disposed and before binding.
            // If it throws, the new session is never bound.
            session.SpmServer6AuthorizationCheck();
            SecurityProvider.BindToSession(session);
        }

        #endregion

        public ISession Open(string userName, ProtectedString password, string projectPath, string auditLogFileName, byte[] projectSalt, ProtectedString newPassword = null)
        {
            // Opening only constructs the session. Binding it to the thread is left to the caller,
            // as Login does.
            return RetryOnceIfServiceWasDown(new Func<SecSession>(() => new SecSession(userName, password, newPassword, projectPath, auditLogFileName, projectSalt)));
        }

        public void CreateSecurity(string adminName, ProtectedString adminPassword, string projectPath, byte[] projectSalt)
        {
            // Calls the full overload with a null audit log file name.
            this.CreateSecurity(adminName, adminPassword, projectPath, null, projectSalt);
        }

        public void CreateSecurity(string adminName, ProtectedString adminPassword, string projectPath, string auditLogFileName, byte[] projectSalt)
        {
            // Same guard as Login. No explicit dispose is needed, because BindToSession disposes
            // any SecSession already held by the thread's principal.
            if (!SecurityProvider.IsSessionNull && !SecurityProvider.IsValidSession)
                throw new InvalidOperationException(ResourceStrings.GetString(7003));

            var session = RetryOnceIfServiceWasDown(new Func<SecSession>(() => SecSession.Create(adminName, adminPassword, projectPath, auditLogFileName, projectSalt)));
            SecurityProvider.BindToSession(session);
        }

        private static void BindToSession(SecSession sessionProxy)
        {
            // Subscribes before the session becomes current, so a session-down notification is
            // forwarded from the moment it is bound.
            sessionProxy.SessionDown += new EventHandler(session_SessionDown);
            var currPrinc = Thread.CurrentPrincipal as StsPrincipal;
            if (currPrinc == null)
            {
                // Sets the app domain's principal policy to WindowsPrincipal when the first
                // StsPrincipal is created here.
                AppDomain.CurrentDomain.SetPrincipalPolicy(PrincipalPolicy.WindowsPrincipal);
                Thread.CurrentPrincipal = _defaultPrincipal = new StsPrincipal(sessionProxy);
            }
            else
            {
                // An existing StsPrincipal is reused. Its previous SecSession is disposed before
                // the new session replaces it.
                var oldSessionProxy = currPrinc.Session as SecSession;
                if (oldSessionProxy != null)
                    oldSessionProxy.Dispose();
                currPrinc.Session = sessionProxy;
            }
            // SessionCreated fires only after the principal holds the new session, so handlers
            // already see it as current.
            OnSessionCreated();
        }

        // Returns a Session.
        // If the token service endpoint is not found, the service is started,
        // awaited for up to 30 seconds, and the session supplier is called once more.
        private static SecSession RetryOnceIfServiceWasDown(Func<SecSession> newSessionSupplier)
        {
            // Only EndpointNotFoundException triggers the retry. Any other failure, or a second
            // failure of the supplier, propagates to the caller.
            try
            {
                return newSessionSupplier();
            }
            catch (EndpointNotFoundException)
            {
                // The service name comes from resource string 7076. WaitForStatus throws a timeout
                // exception if the service is not Running within 30 seconds, so the second attempt
                // is then skipped.
                var serviceCtrl = new ServiceController(ResourceStrings.GetString(7076));
                serviceCtrl.Start();
                serviceCtrl.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(30));
                return newSessionSupplier();
            }
        }

        static void session_SessionDown(object sender, EventArgs e)
        {
            ((SecSession)sender).SessionDown -= new EventHandler(session_SessionDown);
            if (SessionDown != null)
            {
                SessionDown(sender, EventArgs.Empty);
            }
        }

        #region Passwords

        public ushort GetLegacyPasswordForMdlcDriver()
        {
            // Instance methods read static fields, so every provider instance shares these
            // passwords. A manual override takes precedence over the project password.
            return IsLegacyOverride ? _legacyManualOverrideCrc16 : _legacyCrc16;
        }

        public ushort GetLegacyPasswordForSiteConf()
        {
            // A configuration CRC of 0 is treated as unset and falls back to the legacy CRC.
            return _confLegacyCrc16 != 0 ? _confLegacyCrc16 : _legacyCrc16;   // If _confLegacyCrc16 is not defined (0), then proceed as before
        }

        public string GetLegacyPassword(bool bIgnoreOverride = false)
        {
            // bIgnoreOverride lets a caller get the project's legacy password even while a manual
            // override is active. The result is a plain string.
            if (IsLegacyOverride && !bIgnoreOverride)
                return Utils.SecureStringToString(_legacyMdlcOverride);

            if (_legacyProtectedString != null)
                return Utils.SecureStringToString(_legacyProtectedString);

            return null;
        }

        public string GetLegacyPasswordForConf()
        {
            if (_confProtectedString != null)
                return Utils.SecureStringToString(_confProtectedString);

            return null;
        }

        static private ushort _legacyCrc16;
        static private ushort _confLegacyCrc16 = 0;
        static private SecureString _legacyProtectedString;
        static private SecureString _confProtectedString;

        /// <summary>
        /// A null value clears both the CRC and the stored password. Otherwise the CRC is computed
        /// from the value exactly as given, with no normalization, unlike the override.
        /// </summary>
        public void SetLegacyPassword(string value, bool wipeSource)
        {
            if (value == null)
            {
                _legacyCrc16 = 0;
                _legacyProtectedString = null;
            }
            else
            {
                _legacyCrc16 = DMT_PASSWORD_TO_CRC(value);
                _legacyProtectedString = Utils.StringToSecureString(value, wipeSource);
            }
            OnMdlcPasswordChanged();
        }

        public void SetLegacyPasswordForConf(string value, bool wipeSource)
        {
            if (value == null)
            {
                _confLegacyCrc16 = 0;
                _confProtectedString = null;
            }
            else
            {
                _confLegacyCrc16 = DMT_PASSWORD_TO_CRC(value);
                _confProtectedString = Utils.StringToSecureString(value, wipeSource);
            }
            // Every set or clear stamps the local time and raises the same MdlcPasswordChanged
            // event as the legacy password.
            ConfPasswordLastModified = DateTime.Now;
            OnMdlcPasswordChanged();
        }

        static private DateTime _lastModified;
        public DateTime ConfPasswordLastModified
        {
            get
            {
                return _lastModified;
            }
            set
            {
                _lastModified = value;
            }
        }

        /// <summary>
        /// The string is marshalled as ANSI to the native tbco310 export.
        /// </summary>
        [DllImport("tbco310", CharSet = CharSet.Ansi)]
        private extern static ushort DMT_PASSWORD_TO_CRC(string pwd);

        [DllImport("tbco310", CharSet = CharSet.Ansi)]
        static extern int MDLC2USR_apl_restart_driver(string ini);

        static public int RestartMdlcDriver()
        {
            // Passes ToolboxIni, which stays null until a caller sets it.
            return MDLC2USR_apl_restart_driver(SecurityProvider.ToolboxIni);   // Must call Tbc exported MDLC2USR_apl_restart_driver()
        }

        static ushort _legacyManualOverrideCrc16;
        static SecureString _legacyMdlcOverride;

        static public void SetLegacyPasswordOverride(string value, bool wipeSource)
        {
            if (value == null)
            {
                _legacyManualOverrideCrc16 = 0;
                _legacyMdlcOverride = null;
            }
            else
            {
                // Both the CRC and the stored override come from the normalized text, so " abc "
                // is handled as "ABC" followed by seven spaces.
                string normalized = NormalizeLegacyPassword(value);
                _legacyManualOverrideCrc16 = DMT_PASSWORD_TO_CRC(normalized);
                _legacyMdlcOverride = Utils.StringToSecureString(normalized, wipeSource);
            }
            // The communication bar flag follows the presence of an override: true for a value,
            // false after clearing.
            CommunicationBar.IsCommSettingsOverridden = value != null;

            OnMdlcPasswordChanged();
        }

        static public bool IsLegacyOverride
        {
            // Override presence is decided by the stored SecureString, not by the CRC.
            get { return _legacyMdlcOverride != null; }
        }

        static public void ClearLegacyPasswordOverride()
        {
            SetLegacyPasswordOverride(null, false);
        }

        static public void SetSettingsButtonHandler()
        {
            CommunicationBar.SettingsClicked += CommunicationBar_SettingsClicked;
        }

        static void CommunicationBar_SettingsClicked(object sender, SecuritySettingEventArgs e)
        {
            Control control = (Control)sender;
            using (var dlg = new LegacyPasswordDialog(e.SecuredComm))
            {
                // Positions the dialog just below the clicked control, converted from its parent's
                // client coordinates to screen coordinates.
                dlg.Location = control.Parent.PointToScreen(new System.Drawing.Point(control.Left, control.Bottom));
                System.Windows.Forms.DialogResult result = dlg.ShowDialog(control);
                // The entered password is applied only for non-secured communication and only when
                // the dialog returns OK. An empty entry clears the override.
                if (!e.SecuredComm)
                {
                    if (dlg.DialogResult == System.Windows.Forms.DialogResult.OK)
                    {
                        //The following function takes care of calling OnMdlcPasswordChanged.
                        SecurityProvider.SetLegacyPasswordOverride(string.IsNullOrEmpty(dlg.LegacyMdlcPassword) ? null : dlg.LegacyMdlcPassword, true);

                        // The MDLC driver is restarted with ToolboxIni after every accepted
                        // override change.
                        int retVal = RestartMdlcDriver();
                    }
                }
            }
        }

        static public string NormalizeLegacyPassword(string text)
        {
            // The value is trimmed, upper-cased, and right-padded with spaces to 10 characters.
            // Longer text is not truncated, and null text throws.
            return text.Trim().ToUpper().PadRight(10);
        }

        static private string _toolboxIni;

        static public string ToolboxIni
        {
            get { return _toolboxIni; }
            set { _toolboxIni = value; }
        }
        #endregion

        #region Sessions

        public const int MAX_SERVERS_FOR_OLD_VERSIONS = 2;
        public const int MIN_VERSION_WITH_EIGHT_SERVERS = 20;

        public static int GetMaxAuthServersPossibleForSite(double siteVersion)
        {
            // Site versions below 20 allow 2 servers, so 19.5 gives 2. From version 20 the limit
            // comes from the current session's policy, which requires a bound session.
            if (siteVersion < MIN_VERSION_WITH_EIGHT_SERVERS)
                return MAX_SERVERS_FOR_OLD_VERSIONS;

            return SecurityProvider.CurrentSession.Policy.MaxAuthServerCount;
        }

        #endregion
    }

    #endregion
}
