/*
 * Builds the signed XML payload that carries a site's users, roles and authentication-server list.
 * BuildSourceXml picks the M2M user: the site's own when the credentials policy is not Disabled,
 * otherwise the first M2M user in the session. It emits that user as an AuthServer entry and the
 * other exported users as User entries, then adds their roles and the server list from
 * BuildAuthServersElement. Which users are exported depends on whether this site is an auth-server
 * site and on each user's local sites. Every member reads the shared SecSession afresh on each
 * call.
 */
using System;
using System.Xml.Linq;
using System.Linq;
using Pritatro.Brivenex.SecClient;
using Pritatro.Brivenex.TboxCommon;

namespace App.Integrity
{
    internal sealed class SiteUserExport : SignedPayloadBase
    {
        /// <summary>
        /// Site being exported; it is also checked against auth-server IDs and dropped from local
        /// users' site lists.
        /// </summary>
        private readonly int siteId;
        private readonly SecSession session;

        public SiteUserExport(SecSession session, int siteID)
        {
            this.session = session;
            this.siteId = siteID;
        }

        /// <summary>
        /// The M2M user and regular users share this layout. C# evaluates constructor arguments
        /// left to right, so GetUserPasswordData fills hashAlgorithm before the HashAlgorithm
        /// element reads it.
        /// </summary>
        private XElement BuildUserElement(
            User user,
            string elementName,
            ulong startTime,
            ulong stopTime)
        {
            return new XElement(
                elementName,
                new XAttribute("Id", user.Id),
                new XElement("UserName", user.Name),
                new XElement(
                    "RoleID",
                    session.Roles[user.Role].RoleRecord.Id),
                new XElement(
                    "PasswordData",
                    Utils.ToHexString(
                        session.GetUserPasswordData(
                            out var hashAlgorithm,
                            user.Name))),
                new XElement("HashAlgorithm", ParseHashType(hashAlgorithm)),
                new XElement("StartTime", startTime),
                new XElement("StopTime", stopTime),
                new XElement("UserEnabled", user.Enabled ? 1 : 0),
                new XElement("IsDefaultCredentials", 0),
                new XElement(
                    "SiteIDs",
                    BuildSiteIds(user))
            );
        }

        protected override XElement BuildSourceXml()
        {
            // Materialised once so the maximum id and the removal of the M2M user work on the same
            // snapshot.
            var users = ExportedUsers.ToList();

            var policyEnabled =
                session.Policy.UsersM2MAuthCredentialsMgmt !=
                SecurityProvider.SecurityPolicyRecord.UserM2MAuthCredentialsMgmtType.Disabled;

            var userOnSite = policyEnabled
                ? session.GetUserOnSite(siteId)
                : session.M2MUsers.FirstOrDefault();

            // The site number goes into the message only when the per-site lookup was used, since
            // the fallback does not depend on siteId.
            if (userOnSite == null)
            {
                var errorMessage = "No user found";

                if (policyEnabled)
                {
                    errorMessage = String.Format("{0} on site {1}", errorMessage, siteId);
                }

                throw new InvalidOperationException(errorMessage);
            }

            // Ids are masked to their low 15 bits before comparing; for example, 32770 & 32767
            // gives 2. The maximum is taken before the M2M user is removed, so that user's id
            // still counts.
            int userId = users.Count == 0
                ? (userOnSite.Id & short.MaxValue)
                : users.Max(user => user.Id & short.MaxValue);

            // Matching by name keeps the M2M user from also appearing as a User entry. If no
            // exported user has that name, Find returns null and the list is unchanged.
            users.Remove(users.Find(user => user.Name == userOnSite.Name));
            var serversElement = BuildAuthServersElement();

            return new XElement(
                @"ASData",
                BuildSignatureElement(),
                new XElement(
                    "Users",
                    new XAttribute("Id", userId),
                    BuildUserElement(userOnSite, "AuthServer", 0, 0),
                    users.Select(user => BuildUserElement(
                        user,
                        "User",
                        Utils.ToTimeT(user.PasswordValidFrom),
                        Utils.ToTimeT(user.PasswordValidTo)))),
                new XElement(
                    "Roles",
                    ExportedRoles.Select(r => new XElement(
                        "RoleID",
                        new XAttribute("Id", r.RoleRecord.Id),
                        new XElement("Permissions", BuildPermissions(r))))),
                serversElement
            );
        }

        /// <summary>
        /// Resolves the M2M user the same way as BuildSourceXml and throws on the same missing-user
        /// case. If the site has an entry in AuthServersDict or per-site servers are off in policy,
        /// the global list is used. Otherwise the site's own assigned servers are emitted.
        /// </summary>
        private XElement BuildAuthServersElement()
        {
            var policyEnabled =
                session.Policy.UsersM2MAuthCredentialsMgmt !=
                SecurityProvider.SecurityPolicyRecord.UserM2MAuthCredentialsMgmtType.Disabled;

            var userForAS = policyEnabled
                ? session.GetUserOnSite(siteId)
                : session.M2MUsers.FirstOrDefault();

            if (userForAS == null)
            {
                var errorMessage = "No user found";

                if (policyEnabled)
                {
                    errorMessage = String.Format("{0} on site {1}", errorMessage, siteId);
                }

                throw new InvalidOperationException(errorMessage);
            }

            var authServersPerSite = session.AuthServersPerSite;

            if (session.AuthServersDict.ContainsKey(siteId) ||
                !session.Policy.AuthServerPerSiteFlag)
            {
                return BuildDefaultAuthServersElement(policyEnabled, userForAS);
            }

            var dataElement = new XElement("ASData");
            // i becomes the Priority attribute, so per-site servers get priorities 0, 1, 2… in
            // list order instead of their stored Priority; num counts entries against the cap.
            var i = 0;
            var num = 0;
            // The cap depends on the active site version and is checked after each add. A cap of 2
            // emits at most the first two servers; a cap of zero or below never matches, so every
            // server is emitted.
            var maxAuthServersPossibleForSite =
                SecurityProvider.GetMaxAuthServersPossibleForSite(session.GetActiveSiteVersion());

            // A site with no per-site assignment gets an empty ASData element, not the global
            // list.
            if (!authServersPerSite.ContainsKey(siteId))
            {
                return dataElement;
            }

            foreach (var key in authServersPerSite[siteId])
            {
                var aSRecord = session.AuthServersDict[key];

                // With the policy on, Id is the M2M user of the server's own site, not of siteId.
                var xelement1 = new XElement(
                    "AuthServer",
                    new XAttribute("SiteNum", aSRecord.SiteId),
                    new XAttribute("LinkNum", aSRecord.LinkId),
                    new XAttribute("Priority", i),
                    new XAttribute("Retries", aSRecord.Retries),
                    new XAttribute("WaitTimeout", aSRecord.TimeToWait),
                    new XAttribute("PeriodToReestabComm", aSRecord.PeriodToReestabComm),
                    new XAttribute("Id", policyEnabled
                        ? session.GetUserOnSite(aSRecord.SiteId).Id
                        : userForAS.Id));

                dataElement.Add(xelement1);
                ++i;
                ++num;

                if (num == maxAuthServersPossibleForSite)
                {
                    break;
                }
            }

            return dataElement;
        }

        /// <summary>
        /// Emits the global auth servers sorted by their stored Priority, which is also written
        /// out, up to the site-version cap.
        /// </summary>
        private XElement BuildDefaultAuthServersElement(
            bool policyEnabled,
            User targetUser)
        {
            var list = session.AuthServers.OrderBy(o => o.Priority).ToList();

            var element = new XElement("ASData");
            var num1 = 0;
            var num2 = SecurityProvider.GetMaxAuthServersPossibleForSite(session.GetActiveSiteVersion());

            foreach (var aSrecord in list)
            {
                // Under the policy, each server carries the M2M user of its own site, replacing
                // targetUser. A missing user aborts the export, and the message reports the
                // exported siteId.
                if (policyEnabled)
                {
                    targetUser = session.GetUserOnSite(aSrecord.SiteId);
                    if (targetUser == null)
                    {
                        throw new InvalidOperationException(
                            @"Cannot find M2M user to be used on authentication servers, on site " +
                            siteId);
                    }
                }

                var xelement1 = new XElement(
                    "AuthServer",
                    new XAttribute("SiteNum", aSrecord.SiteId),
                    new XAttribute("LinkNum", aSrecord.LinkId),
                    new XAttribute("Priority", aSrecord.Priority),
                    new XAttribute("Retries", aSrecord.Retries),
                    new XAttribute("WaitTimeout", aSrecord.TimeToWait),
                    new XAttribute("PeriodToReestabComm", aSrecord.PeriodToReestabComm),
                    new XAttribute("Id", targetUser.Id));

                element.Add(xelement1);
                // Pre-increment compares the count after this add, so a cap of 2 stops after two
                // entries.
                if (++num1 == num2)
                {
                    break;
                }
            }

            return element;
        }

        private bool IsAuthServerSite()
        {
            // True when this site is among the auth-server IDs the downloader callbacks derive
            // from the sites of session.AuthServers.
            return GetAuthServerIds().Contains(siteId);
        }

        private System.Collections.Generic.IEnumerable<int> GetAuthServerIds()
        {
            return session.DownloaderCallbacks.GetAllAuthServerIDs(
                session.AuthServers.Select(as_ => as_.SiteId));
        }

        /// <summary>
        /// Produces the user's sites as '@'-joined values mapped through Util.SiteIDToMdlcID.
        /// Servers on an auth-server site get their own sites, or all sites, plus redundant
        /// partners. Other servers with any site get the auth-server sites. Local users add their
        /// local sites, minus this one, only when no auth-server sites exist.
        /// </summary>
        private string BuildSiteIds(User user)
        {
            var list = new System.Collections.Generic.List<int>();

            var allAuthServerIDs = GetAuthServerIds();
            // FilterRedundantSites is a lazy iterator, so collection1 is re-evaluated, calling
            // IsRedundant again, each time it is enumerated below.
            var collection1 = FilterRedundantSites(allAuthServerIDs);

            if (user.IsServer && IsAuthServerSite())
            {
                list.AddRange(
                    user.IsAllSites
                        ? session.DownloaderCallbacks.AllSites
                        : FilterRedundantSites(user.SiteIDs));
            }
            else if (user.IsServer &&
                     (user.IsAllSites || user.SiteIDs.Count > 0))
            {
                list.AddRange(collection1);
            }

            if (user.IsLocal && collection1.Any() == false)
            {
                list.AddRange(
                    (user.IsAllLocalSites
                        ? session.DownloaderCallbacks.AllSites
                        : FilterRedundantSites(user.LocalSiteIDs))
                    .Where(IsNotOwnSite));
            }

            // An empty result still yields one entry, built from site 0.
            if (list.Count == 0)
            {
                list.Add(0);
            }

            // Sorting comes before mapping and Distinct. For example, sites [7, 3, 7] become [3,
            // 7, 7] and print as mapped 3, '@', mapped 7.
            list.Sort();

            var stringBuilder = new System.Text.StringBuilder();
            foreach (var i in list.Select(Util.SiteIDToMdlcID).Distinct())
            {
                if (stringBuilder.Length > 0)
                {
                    stringBuilder.Append('@');
                }

                stringBuilder.Append(i);
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Enum.Parse turns the algorithm name into its HashType number; a name not defined in
        /// HashType throws ArgumentException.
        /// </summary>
        private static int ParseHashType(string hashAlgorithm)
        {
            return (int)Enum.Parse(typeof(Pritatro.Brivenex.TboxCommon.Security.HashType), hashAlgorithm);
        }

        /// <summary>
        /// Latest change across exported users, their roles, the global auth servers and this
        /// site's auth servers; with no exported users, only the global auth-server time counts.
        /// </summary>
        public override DateTime SourceTimestamp
        {
            get
            {
                var list = ExportedUsers.ToList();
                return list.Count != 0
                    ? new[]
                    {
                        list.Max(user => user.LastModified),
                        GetRoles(list).Max(r => r.LastModified),
                        session.GetASLastModified(),
                        session.GetASOfSiteLastModified(siteId)
                    }.Max()
                    : session.GetASLastModified();
            }
        }

        /// <summary>
        /// Re-queried on every access, so each caller sees the session's current users. Servers
        /// qualify only when this site is an auth-server site and they cover all sites or at least
        /// one. Local users qualify when they cover all local sites or list the site's common site
        /// id.
        /// </summary>
        private System.Collections.Generic.IEnumerable<User> ExportedUsers
        {
            get
            {
                var serviceRequested = IsAuthServerSite();
                var commonSiteId = session.DownloaderCallbacks.GetCommonSiteId(siteId);

                return session.Users.Where(user =>
                {
                    if (serviceRequested &&
                        user.IsServer &&
                        (user.IsAllSites || user.SiteIDs.Count > 0))
                    {
                        return true;
                    }

                    return user.IsLocal && (user.IsAllLocalSites ||
                                            user.LocalSiteIDs.Contains(commonSiteId));
                });
            }
        }

        private System.Collections.Generic.IEnumerable<Role> GetRoles(
            System.Collections.Generic.IEnumerable<User> users)
        {
            // Each distinct Role key is resolved once through session.Roles, so a role shared by
            // several users appears once.
            return users.Select(user => user.Role).Distinct().Select(role => session.Roles[role]);
        }

        private System.Collections.Generic.IEnumerable<Role> ExportedRoles =>
            GetRoles(ExportedUsers);

        /// <summary>
        /// A non-redundant site is yielded as is. A redundant one is surrounded by its nonzero
        /// partners; for example, site 4 with partners 3 and 5 gives 3, 4, 5. Duplicates are not
        /// removed here.
        /// </summary>
        internal System.Collections.Generic.IEnumerable<int> FilterRedundantSites(
            System.Collections.Generic.IEnumerable<int> siteIds)
        {
            foreach (var num in siteIds)
            {
                if (!session.DownloaderCallbacks.IsRedundant(num, out var num2, out var num3))
                {
                    yield return num;
                    continue;
                }

                if (num2 != 0)
                {
                    yield return num2;
                }

                yield return num;

                if (num3 != 0)
                {
                    yield return num3;
                }
            }
        }

        /// <summary>
        /// Each 32-bit word is bit-reversed: the mask from shifting int.MinValue right by index
        /// tests bit 31 - index and sets bit index, so the word 1 prints as 80000000. The text is
        /// right-padded with '0' to 64 characters, which is eight words. More than eight words
        /// makes the pad count negative, and StringBuilder then throws ArgumentOutOfRangeException.
        /// </summary>
        private static string BuildPermissions(Role role)
        {
            var stringBuilder = new System.Text.StringBuilder();
            foreach (var i in role.Permissions.GetInts())
            {
                var num1 = 0;

                for (byte index = 0; index < 32; ++index)
                {
                    var num2 = int.MinValue;

                    if (((uint)num2 >> index & (uint)i) != 0)
                    {
                        num1 |= 1 << index;
                    }
                }

                stringBuilder.AppendFormat("{0:X8}", num1);
            }

            stringBuilder.Append('0', 64 - stringBuilder.Length);
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Exposes the session's GetUsersUid bytes as the source data alongside the XML.
        /// </summary>
        public override byte[] SourceData => session.GetUsersUid();

        private bool IsNotOwnSite(int otherSiteId)
        {
            // Used to drop this site from a local user's site list.
            return otherSiteId != siteId;
        }
    }
}
