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
        private readonly RunningSite site;

        public SiteTests(RunningSite site)
        {
            this.site = site;
        }

        private static string Token(string page)
        {
            return Regex.Match(page, "name=\"__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]+)\"").Groups[1].Value;
        }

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

            string page = await client.GetStringAsync("/Account/Login");

            Assert.Contains("<h1>Example farm</h1>", page);
            Assert.Contains("No web site licence in the system Example farm.", page);
            Assert.DoesNotContain("id=\"login\"", page);
            Assert.Contains("action=\"/Account/LoginAsAdmin\"", page);
        }

        [Fact]
        public async Task Administrator_PointsTheSiteAtALicensedServer_WhereAStoredUserSignsIn_OpensAValve_AndTheMapLeavesTheSiteAnswering()
        {
            using HttpClient client = site.Client();
            string token = Token(await client.GetStringAsync("/Account/Login"));

            string refused = await (await Post(client, "/Account/LoginAsAdmin", ("__RequestVerificationToken", token),
                ("username", RunningSite.AdminLogin), ("password", "wrong"))).Content.ReadAsStringAsync();
            string accepted = await (await Post(client, "/Account/LoginAsAdmin", ("__RequestVerificationToken", token),
                ("username", RunningSite.AdminLogin), ("password", RunningSite.AdminPassword))).Content.ReadAsStringAsync();
            string ticket = WebUtility.UrlEncode(Regex.Match(accepted, "\"quit\":false,\"message\":\"([^\"]+)\"").Groups[1].Value);
            string settings = await client.GetStringAsync("/Admin/Settings?ticket=" + ticket);
            try
            {
                HttpResponseMessage saved = await Post(client, "/Admin/SaveSettings?ticket=" + ticket, ("__RequestVerificationToken", token),
                    ("ServerAddress", "localhost"), ("ServerPort", site.LicensedServerPort.ToString()), ("SelectedLanguage", "en-US"),
                    ("HttpsOnly", "false"), ("AllowRememberMe", "true"));
                string signIn = await client.GetStringAsync("/Account/Login");
                // The licensed project's user signs in, lists its valve and opens it by hand; the map
                // (its controller opens the dispatcher's duplex channel) leaves the data pages answering.
                using HttpClient user = site.Client();
                HttpResponseMessage signedIn = await Post(user, "/Account/Login", ("UserName", "anna"), ("Password", "secret"));
                string userToken = Token(await user.GetStringAsync("/DigitalOutput"));
                HttpResponseMessage fetched = await user.GetAsync("/DigitalOutput/Fetch");
                string valves = await (await Post(user, "/DigitalOutput/GetDigitalOutputs", ("__RequestVerificationToken", userToken),
                    ("first", "0"), ("count", "10"))).Content.ReadAsStringAsync();
                string opened = await (await Post(user, "/DigitalOutput/ManualOpen/1", ("__RequestVerificationToken", userToken),
                    ("length", "120"))).Content.ReadAsStringAsync();
                string map = await user.GetStringAsync("/GIS");
                string dashboard = await user.GetStringAsync("/Dashboard/Index?fieldUnitId=1");

                Assert.Contains("\"quit\":true", refused);
                Assert.Contains("value=\"" + site.UnlicensedServerPort + "\"", settings);
                Assert.Equal(HttpStatusCode.Redirect, saved.StatusCode);
                Assert.Contains("<h1>Licensed farm</h1>", signIn);
                Assert.Contains("<form action=\"/Account/Login\" id=\"login\" method=\"post\">", signIn);
                Assert.Equal("/", signedIn.Headers.Location?.OriginalString);
                Assert.Equal(HttpStatusCode.OK, fetched.StatusCode);
                Assert.StartsWith("[{\"Id\":1,\"Name\":\"Orchard valve\",", valves);
                Assert.Contains("\"status\":\"Manual Open\"", opened);
                Assert.Contains("<h2>Map</h2>", map);
                Assert.Contains("<h3>Pump house</h3>", dashboard);
            }
            finally
            {
                await Post(client, "/Admin/SaveSettings?ticket=" + ticket, ("__RequestVerificationToken", token),
                    ("ServerAddress", "localhost"), ("ServerPort", site.UnlicensedServerPort.ToString()), ("SelectedLanguage", "en-US"),
                    ("HttpsOnly", "false"), ("AllowRememberMe", "true"));
            }
        }

        [Fact]
        public async Task Api_AnswersFromTheServer_AndItsValvesNeedABearerToken()
        {
            using HttpClient client = site.Client();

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

            HttpResponseMessage noClient = await Post(client, "/token", ("grant_type", "password"), ("username", "anna"), ("password", "secret"));
            HttpResponseMessage wrong = await Post(client, "/token", ("grant_type", "password"), ("username", "anna"), ("password", "wrong"), ("client_id", "field-app"));

            Assert.Equal(HttpStatusCode.BadRequest, noClient.StatusCode);
            Assert.Contains("invalid_client", await noClient.Content.ReadAsStringAsync());
            Assert.Equal(HttpStatusCode.BadRequest, wrong.StatusCode);
            Assert.Contains("invalid_grant", await wrong.Content.ReadAsStringAsync());
        }
    }
}
