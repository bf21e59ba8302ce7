/*
 * Exposes the session's roles. The collection builds a new Role on every index or enumeration
 * step, and each Role fetches its record once, in its constructor. A Role therefore shows the role
 * as it was when that Role was created, and later changes in the session do not reach it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using App.Integrity;
using Pritatro.Brivenex.SecClient.ServiceReference;
using Pritatro.Brivenex.TboxCommon.Security;

namespace Pritatro.Brivenex.SecClient
{
    /// <summary>
    /// A role of the security database and its permissions.
    /// </summary>
    public sealed class Role
    {
        internal Role(SecSession session, string name)
        {
            RoleRecord = session.GetRole(name);
        }

        internal RoleRecord RoleRecord { get; }

        public string Name
        {
            get { return RoleRecord.Name; }
        }

        public StsPermissionSet Permissions
        {
            // A record whose permission list is null gives an empty permission set, not an
            // exception.
            get { return new StsPermissionSet((RoleRecord.Permissions ?? new List<int>()).ToArray()); }
        }

        public DateTime LastModified
        {
            get { return RoleRecord.LastModified; }
        }
    }

    /// <summary>
    /// The roles of a session, by name.
    /// </summary>
    public sealed class RoleCollection : IEnumerable<Role>
    {
        private readonly SecSession session;

        internal RoleCollection(SecSession session)
        {
            this.session = session;
        }

        public Role this[string name]
        {
            get { return new Role(session, name); }
        }

        public IEnumerator<Role> GetEnumerator()
        {
            // Enumerates by name through RoleNames, so each role yielded costs one GetRole lookup
            // on the session.
            return session.RoleNames.Select(name => this[name]).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
