/*
 * Drives a RunningSite through HTTP, and xUnit shares that one site across every test of the
 * class. Pages are read as strings, and the anti-forgery token is cut from the sign-in page's
 * hidden field. Forms go out through Post as Ajax requests. The settings test signs in as
 * administrator and takes a ticket from the JSON-like reply. It then points the site at the second
 * server and, in its finally block, points it back, so tests that run later still meet the first
 * server whatever fails.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace ElreLio.Site.Tests
{
    public class SiteTests : IClassFixture<RunningSite>
    {
        /// <summary>
        /// Created once by xUnit for the whole class and handed to each new test instance.
        /// </summary>
        private readonly RunningSite site;

        public SiteTests(RunningSite site)
        {
            this.site = site;
        }

        /// <summary>
        /// Takes the first match of the hidden token field. With no match, Groups[1].Value is an
        /// empty string, and the posts then carry an empty token.
        /// </summary>
        private static string Token(string page)
        {
            return Regex.Match(page, "name=\"__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]+)\"").Groups[1].Value;
        }

        /// <summary>
        /// Pairs become form-url-encoded fields in the order given, and a repeated name stays as
        /// two fields. The X-Requested-With header marks the request as Ajax; the administrator
        /// sign-in replies are then read as JSON text below.
        /// </summary>
        private static Task<HttpResponseMessage> Post(HttpClient client, string url, params (string, string)[] fields)
        {
            var form = new List<KeyValuePair<string, string>>();
            foreach ((string name, string value) in fields)
                form.Add(new KeyValuePair<string, string>(name, value));
            var request = new HttpRequestMessage(HttpMethod.Post, url) { Content = new FormUrlEncodedContent(form) };
            request.Headers.Add("X-Requested-With", "XMLHttpRequest");
            return client.SendAsync(request);
        }

        [Fact]
        public async Task SignInPage_OfASystemWithoutAWebSiteLicence_ShowsTheProjectAndNoSignInForm()
        {
            using HttpClient client = site.Client();

            // The project name and licence message must show, the user form (id login) must be
            // absent, and the administrator form must still post to LoginAsAdmin.
            string page = await client.GetStringAsync("/Account/Login");

            Assert.Contains("<h1>Example farm</h1>", page);
            Assert.Contains("No web site licence in the system Example farm.", page);
            Assert.DoesNotContain("id=\"login\"", page);
            Assert.Contains("action=\"/Account/LoginAsAdmin\"", page);
        }

        [Fact]
        public async Task Administrator_PointsTheSiteAtAnotherServer_WhoseProjectFileNamesALicence_AndTheSiteStaysUnlicensed()
        {
            using HttpClient client = site.Client();
            string token = Token(await client.GetStringAsync("/Account/Login"));

            // A wrong password first and then the right one, both with the same token; the refused
            // reply must carry "quit":true.
            string refused = await (await Post(client, "/Account/LoginAsAdmin", ("__RequestVerificationToken", token),
                ("username", RunningSite.AdminLogin), ("password", "wrong"))).Content.ReadAsStringAsync();
            string accepted = await (await Post(client, "/Account/LoginAsAdmin", ("__RequestVerificationToken", token),
                ("username", RunningSite.AdminLogin), ("password", RunningSite.AdminPassword))).Content.ReadAsStringAsync();
            // The ticket is the message of the accepted reply. It is URL-encoded because every
            // administrator URL below carries it in the query string.
            string ticket = WebUtility.UrlEncode(Regex.Match(accepted, "\"quit\":false,\"message\":\"([^\"]+)\"").Groups[1].Value);
            // Read before the change, so it still shows the unlicensed server's port, as checked
            // below.
            string settings = await client.GetStringAsync("/Admin/Settings?ticket=" + ticket);
            // The assertions wait inside try until all requests are done, so the finally block
            // restores the port even when one of them fails.
            try
            {
                HttpResponseMessage saved = await Post(client, "/Admin/SaveSettings?ticket=" + ticket, ("__RequestVerificationToken", token),
                    ("ServerAddress", "localhost"), ("ServerPort", site.SecondServerPort.ToString()), ("SelectedLanguage", "en-US"),
                    ("HttpsOnly", "false"), ("AllowRememberMe", "true"));
                string signIn = await client.GetStringAsync("/Account/Login");

                Assert.Contains("\"quit\":true", refused);
                Assert.Contains("value=\"" + site.UnlicensedServerPort + "\"", settings);
                Assert.Equal(HttpStatusCode.Redirect, saved.StatusCode);
                Assert.Contains("<h1>Second farm</h1>", signIn);
                Assert.Contains("No web site licence in the system Second farm.", signIn);
                Assert.DoesNotContain("id=\"login\"", signIn);
            }
            finally
            {
                // Points the shared site back at the unlicensed server, where the other tests
                // expect it.
                await Post(client, "/Admin/SaveSettings?ticket=" + ticket, ("__RequestVerificationToken", token),
                    ("ServerAddress", "localhost"), ("ServerPort", site.UnlicensedServerPort.ToString()), ("SelectedLanguage", "en-US"),
                    ("HttpsOnly", "false"), ("AllowRememberMe", "true"));
            }
        }

        [Fact]
        public async Task Api_AnswersFromTheServer_AndItsValvesNeedABearerToken()
        {
            using HttpClient client = site.Client();

            // IsUse2FA answers without a sign-in, while the valves API refuses a request lacking a
            // bearer token with 401.
            HttpResponseMessage twoFactor = await client.GetAsync("/api/account/IsUse2FA");
            HttpResponseMessage valves = await client.GetAsync("/api/valves");

            Assert.Equal(HttpStatusCode.OK, twoFactor.StatusCode);
            Assert.Equal("false", await twoFactor.Content.ReadAsStringAsync());
            Assert.Equal(HttpStatusCode.Unauthorized, valves.StatusCode);
        }

        [Fact]
        public async Task TokenEndpoint_RefusesAClientlessRequest_AndAWrongPassword()
        {
            using HttpClient client = site.Client();

            // By the OAuth 2.0 error codes, a password grant without client_id fails as
            // invalid_client. With a client_id but a wrong password it fails as invalid_grant, and
            // both answer 400.
            HttpResponseMessage noClient = await Post(client, "/token", ("grant_type", "password"), ("username", "anna"), ("password", "secret"));
            HttpResponseMessage wrong = await Post(client, "/token", ("grant_type", "password"), ("username", "anna"), ("password", "wrong"), ("client_id", "field-app"));

            Assert.Equal(HttpStatusCode.BadRequest, noClient.StatusCode);
            Assert.Contains("invalid_client", await noClient.Content.ReadAsStringAsync());
            Assert.Equal(HttpStatusCode.BadRequest, wrong.StatusCode);
            Assert.Contains("invalid_grant", await wrong.Content.ReadAsStringAsync());
        }
    }
}
