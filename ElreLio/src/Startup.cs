using System;
using System.Security.Claims;
using System.Threading.Tasks;
using System.Web.Hosting;
using ElreLio.AppLogic;
using Microsoft.Owin;
using Microsoft.Owin.Security.OAuth;
using Owin;
using SeldeLia.AppLogic;
using SYTAREX.Resources;
using SYTAREX.Service.Interfaces;

[assembly: OwinStartup(typeof(ElreLio.Startup))]

namespace ElreLio
{
    /// <summary>
    /// The OWIN startup: the token endpoint /token (resource owner password grant) and the bearer
    /// tokens it issues, which the Web API's [Authorize] routes accept. A token names the SYTAREX
    /// login and the client application (claim client_id) that BaseApiController reads.
    /// </summary>
    public class Startup
    {
        public void Configuration(IAppBuilder app)
        {
            app.UseOAuthBearerTokens(new OAuthAuthorizationServerOptions
            {
                TokenEndpointPath = new PathString("/token"),
                Provider = new ApplicationOAuthProvider(),
                AccessTokenExpireTimeSpan = TimeSpan.FromDays(14),
                AllowInsecureHttp = !(Settings.Read(HostingEnvironment.MapPath("~/App_Data/settings.txt"))?.HttpsOnly ?? false)
            });
        }
    }

    public class ApplicationOAuthProvider : OAuthAuthorizationServerProvider
    {
        /// <summary>
        /// A token request only has to name its client (Basic header or client_id): what a client
        /// may do is the licence server's answer to each API call.
        /// </summary>
        public override Task ValidateClientAuthentication(OAuthValidateClientAuthenticationContext context)
        {
            if ((context.TryGetBasicCredentials(out string clientId, out _) || context.TryGetFormCredentials(out clientId, out _))
                && !string.IsNullOrWhiteSpace(clientId))
                context.Validated(clientId);
            else
                context.SetError("invalid_client");
            return Task.FromResult(0);
        }

        /// <summary>
        /// Signs the user in through the site's own sign-in (CustomIdentity); only a login the
        /// server accepts gets a token.
        /// </summary>
        public override async Task GrantResourceOwnerCredentials(OAuthGrantResourceOwnerCredentialsContext context)
        {
            CustomIdentity identity = await CustomIdentity.GetCustomIdentity(context.UserName, context.Password, null);
            if (identity == null || identity.LoginStatus != LoginStatus.OK)
            {
                context.SetError("invalid_grant", IccDictionary.UserLogin_LoginFailed);
                return;
            }
            var token = new ClaimsIdentity(context.Options.AuthenticationType);
            token.AddClaim(new Claim(ClaimTypes.Name, identity.Name));
            token.AddClaim(new Claim(ElreLioUtils.ClientIdClaim, context.ClientId));
            context.Validated(token);
        }
    }
}
