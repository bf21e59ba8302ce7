// Stand-in for Microsoft.AspNet.Identity.Owin (not served here): UseOAuthBearerTokens, which adds
// the token endpoint and the bearer authentication that accepts the tokens it issues.
using Microsoft.Owin.Security.OAuth;

namespace Owin
{
    public static class AppBuilderExtensions
    {
        public static void UseOAuthBearerTokens(this IAppBuilder app, OAuthAuthorizationServerOptions options)
        {
            app.UseOAuthAuthorizationServer(options);
            app.UseOAuthBearerAuthentication(new OAuthBearerAuthenticationOptions { AuthenticationType = options.AuthenticationType });
        }
    }
}
