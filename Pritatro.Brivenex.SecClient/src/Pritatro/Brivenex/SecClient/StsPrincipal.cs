using System;
using System.Linq;
using System.Security.Principal;
using App.Integrity;

namespace Pritatro.Brivenex.SecClient
{
    /// <summary>
    /// The principal of a thread that works in a security session: its identity is the session's
    /// user, and its roles are that user's roles.
    /// </summary>
    internal sealed class StsPrincipal : IPrincipal
    {
        public StsPrincipal(ISession session)
        {
            Session = session;
        }

        public ISession Session { get; set; }

        public bool IsSessionNull
        {
            get { return Session == null || (Session as SecSession)?.Closed == true; }
        }

        public IIdentity Identity
        {
            get { return new GenericIdentity(Session != null ? Session.UserName : "", "Sts"); }
        }

        public bool IsInRole(string role)
        {
            var session = Session as SecSession;
            var roles = session != null ? session.GetUser(session.UserName).Roles : null;
            return roles != null && roles.Contains(role);
        }
    }
}
