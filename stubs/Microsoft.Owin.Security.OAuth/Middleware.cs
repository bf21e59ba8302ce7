// Stand-in for Microsoft.Owin.Security.OAuth (not served here): the token endpoint, which answers
// a resource owner password grant (grant_type=password) through the application's provider, and
// bearer authentication, which makes a valid "Authorization: Bearer" token the request's user.
using System;
using System.IO;
using System.Security.Claims;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Microsoft.Owin.Security.OAuth
{
    public class OAuthAuthorizationServerMiddleware : OwinMiddleware
    {
        private readonly OAuthAuthorizationServerOptions options;

        public OAuthAuthorizationServerMiddleware(OwinMiddleware next, OAuthAuthorizationServerOptions options) : base(next)
        {
            this.options = options;
        }

        public override async Task Invoke(IOwinContext context)
        {
            if (!context.Request.Path.Equals(options.TokenEndpointPath, StringComparison.OrdinalIgnoreCase)
                || (!options.AllowInsecureHttp && !context.Request.IsSecure))
            {
                await Next.Invoke(context);
                return;
            }
            if (!string.Equals(context.Request.Method, "POST", StringComparison.OrdinalIgnoreCase))
            {
                await Error(context, "invalid_request", null);
                return;
            }

            IFormCollection form = await context.Request.ReadFormAsync();
            var client = new OAuthValidateClientAuthenticationContext(context, options, form);
            await options.Provider.ValidateClientAuthentication(client);
            if (!client.IsValidated)
            {
                await Error(context, client.Error ?? "invalid_client", client.ErrorDescription);
                return;
            }
            // Only the password grant is served. The real middleware also handles
            // client_credentials, refresh_token, authorization_code and custom grants through its
            // provider.
            if (form.Get("grant_type") != "password")
            {
                await Error(context, "unsupported_grant_type", null);
                return;
            }

            var grant = new OAuthGrantResourceOwnerCredentialsContext(context, options, client.ClientId, form.Get("username"), form.Get("password"));
            await options.Provider.GrantResourceOwnerCredentials(grant);
            if (!grant.IsValidated || grant.Identity == null)
            {
                await Error(context, grant.Error ?? "invalid_grant", grant.ErrorDescription);
                return;
            }

            DateTime issued = DateTime.UtcNow;
            DateTime expires = issued + options.AccessTokenExpireTimeSpan;
            await Reply(context, 200, new
            {
                access_token = AccessToken.Protect(grant.Identity, issued, expires),
                token_type = "bearer",
                expires_in = (long)options.AccessTokenExpireTimeSpan.TotalSeconds
            });
        }

        private static Task Error(IOwinContext context, string error, string description)
        {
            return Reply(context, 400, description == null ? (object)new { error } : new { error, error_description = description });
        }

        private static Task Reply(IOwinContext context, int status, object body)
        {
            byte[] json = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(body));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json;charset=UTF-8";
            context.Response.Headers.Set("Cache-Control", "no-cache");
            context.Response.ContentLength = json.Length;
            return context.Response.WriteAsync(json);
        }
    }

    public class OAuthBearerAuthenticationMiddleware : OwinMiddleware
    {
        private readonly OAuthBearerAuthenticationOptions options;

        public OAuthBearerAuthenticationMiddleware(OwinMiddleware next, OAuthBearerAuthenticationOptions options) : base(next)
        {
            this.options = options;
        }

        public override Task Invoke(IOwinContext context)
        {
            string header = context.Request.Headers.Get("Authorization");
            if (header != null && header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
            {
                // Only the Authorization header is read, and every option but AuthenticationType
                // is ignored; the real middleware also lets its Provider supply and check the
                // token and its AccessTokenFormat read it.
                ClaimsIdentity identity = AccessToken.Unprotect(header.Substring(7).Trim(), DateTime.UtcNow);
                if (identity != null && identity.AuthenticationType == options.AuthenticationType)
                    context.Request.User = new ClaimsPrincipal(identity);
            }
            return Next.Invoke(context);
        }
    }
}
