// Stand-in for Microsoft.Owin.Security.OAuth (not served here): the provider an application
// derives to check the client and the resource owner's credentials of a token request, and the
// contexts it is handed.
using System;
using System.Security.Claims;
using System.Text;
using System.Threading.Tasks;

namespace Microsoft.Owin.Security.OAuth
{
    /// <summary>
    /// Only these two hooks exist here; the real provider has many more, and each can also be set
    /// as an On… delegate property.
    /// </summary>
    public class OAuthAuthorizationServerProvider
    {
        /// <summary>Validates nothing: a client the application does not validate is refused.</summary>
        public virtual Task ValidateClientAuthentication(OAuthValidateClientAuthenticationContext context)
        {
            return Task.FromResult(0);
        }

        /// <summary>Grants nothing: a grant the application does not validate is refused.</summary>
        public virtual Task GrantResourceOwnerCredentials(OAuthGrantResourceOwnerCredentialsContext context)
        {
            return Task.FromResult(0);
        }
    }

    /// <summary>
    /// SetError is the only way to refuse here; the real context also offers Rejected.
    /// </summary>
    public abstract class BaseValidatingContext
    {
        protected BaseValidatingContext(IOwinContext context, OAuthAuthorizationServerOptions options)
        {
            OwinContext = context;
            Options = options;
        }

        public IOwinContext OwinContext { get; }
        public OAuthAuthorizationServerOptions Options { get; }
        public bool IsValidated { get; private set; }
        public string Error { get; private set; }
        public string ErrorDescription { get; private set; }
        public bool HasError => Error != null;

        protected bool Validated()
        {
            IsValidated = true;
            Error = null;
            return true;
        }

        public void SetError(string error, string errorDescription = null)
        {
            IsValidated = false;
            Error = error;
            ErrorDescription = errorDescription;
        }
    }

    public class OAuthValidateClientAuthenticationContext : BaseValidatingContext
    {
        public OAuthValidateClientAuthenticationContext(IOwinContext context, OAuthAuthorizationServerOptions options, IFormCollection parameters)
            : base(context, options)
        {
            Parameters = parameters;
        }

        public IReadableStringCollection Parameters { get; }
        public string ClientId { get; private set; }

        public bool Validated(string clientId)
        {
            ClientId = clientId;
            return Validated();
        }

        /// <summary>client_id and client_secret of the request's form.</summary>
        public bool TryGetFormCredentials(out string clientId, out string clientSecret)
        {
            clientId = Parameters.Get("client_id");
            clientSecret = Parameters.Get("client_secret");
            return !string.IsNullOrEmpty(clientId);
        }

        /// <summary>The id and secret of an "Authorization: Basic" header.</summary>
        public bool TryGetBasicCredentials(out string clientId, out string clientSecret)
        {
            clientId = clientSecret = null;
            string header = OwinContext.Request.Headers.Get("Authorization");
            if (header == null || !header.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
                return false;
            try
            {
                string pair = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6).Trim()));
                int colon = pair.IndexOf(':');
                if (colon <= 0)
                    return false;
                clientId = Uri.UnescapeDataString(pair.Substring(0, colon));
                clientSecret = Uri.UnescapeDataString(pair.Substring(colon + 1));
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
        }
    }

    /// <summary>
    /// The grant holds only a ClaimsIdentity in this stub; the real context carries an
    /// AuthenticationTicket and the requested Scope, and it also accepts
    /// Validated(AuthenticationTicket).
    /// </summary>
    public class OAuthGrantResourceOwnerCredentialsContext : BaseValidatingContext
    {
        public OAuthGrantResourceOwnerCredentialsContext(IOwinContext context, OAuthAuthorizationServerOptions options, string clientId, string userName, string password)
            : base(context, options)
        {
            ClientId = clientId;
            UserName = userName;
            Password = password;
        }

        public string ClientId { get; }
        public string UserName { get; }
        public string Password { get; }

        /// <summary>The identity the issued token carries.</summary>
        public ClaimsIdentity Identity { get; private set; }

        public bool Validated(ClaimsIdentity identity)
        {
            Identity = identity;
            return Validated();
        }
    }
}
