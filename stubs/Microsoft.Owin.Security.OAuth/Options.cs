// Stand-in for Microsoft.Owin.Security.OAuth (not served here): the options of the token endpoint
// and of bearer authentication.
using System;

namespace Microsoft.Owin.Security.OAuth
{
    public class OAuthAuthorizationServerOptions
    {
        /// <summary>The path that answers token requests, e.g. /token.</summary>
        public PathString TokenEndpointPath { get; set; }

        public OAuthAuthorizationServerProvider Provider { get; set; } = new OAuthAuthorizationServerProvider();

        public TimeSpan AccessTokenExpireTimeSpan { get; set; } = TimeSpan.FromMinutes(20);

        /// <summary>Whether the token endpoint answers over plain HTTP too.</summary>
        public bool AllowInsecureHttp { get; set; }

        public string AuthenticationType { get; set; } = "Bearer";
    }

    public class OAuthBearerAuthenticationOptions
    {
        /// <summary>Only tokens issued for this authentication type are accepted.</summary>
        public string AuthenticationType { get; set; } = "Bearer";
    }
}
