using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Backend;
using Custom.Utils;
using NLog;
using NLog.Config;
using NLog.Targets;
using WebApi.AddMailBlackWhiteListEntry;
using Xunit;

namespace WebApi.Tests
{
    /// <summary>
    /// Each test starts the stand-in back end with its data file on a free loopback port.
    /// </summary>
    public class WebApiHandlerTests : IDisposable
    {
        private readonly string m_Url;
        private readonly BackendServer m_Server;
        private readonly MemoryTarget m_Log;

        public WebApiHandlerTests()
        {
            m_Url = "http://127.0.0.1:" + FreePort() + "/";
            m_Server = new BackendServer(m_Url, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "backend-data.json"));
            m_Server.Start();
            m_Log = new MemoryTarget { Layout = "${message}" };
        }

        public void Dispose()
        {
            m_Server.Stop();
        }

        internal static int FreePort()
        {
            // Port 0 lets the system pick a free port. The listener is stopped at once, so the
            // HttpListener, or nothing in RequestFailureTests, can take the port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        internal static Logger MemoryLogger(MemoryTarget target)
        {
            // A LogFactory of its own rather than LogManager, so these lines reach only this
            // target, whatever the global NLog configuration is.
            var config = new LoggingConfiguration();
            config.AddRuleForAllLevels(target);
            return new LogFactory(config).GetLogger("WebApi");
        }

        private WebApiHandler Handler(string username, string password)
        {
            return new WebApiHandler(new ApiData { Url = m_Url, Username = username, Password = password, Timeout = 10000 }, MemoryLogger(m_Log));
        }

        private WebApiHandler LoggedIn(string username = "alice", string password = "alice-pw")
        {
            var api = Handler(username, password);
            Assert.NotNull(api.Login().result.token);
            return api;
        }

        [Fact]
        public void LoginGivesTokenAndUserNameOrTheErrorText()
        {
            var login = Handler("alice", "alice-pw").Login();
            Assert.Equal("alice", login.result.username.content);
            Assert.Equal(1001, login.result.username.uid);
            Assert.False(string.IsNullOrEmpty(login.result.token));

            var refused = Handler("alice", "wrong").Login();
            Assert.Equal("Wrong username or password", refused.error.text);
            Assert.Null(refused.result.token);
        }

        [Fact]
        public void CallAfterLogoutLogsInAgainByItself()
        {
            var api = LoggedIn();
            Assert.Equal("Logged out alice", api.Logout().result);

            var years = api.GetYears();

            Assert.Contains(m_Log.Logs, line => line.Contains("API call archive/GetYears: failed") && line.Contains("Unauthorized"));
            Assert.Equal(new[] { 2024, 2025 }, years.result.year);

            // With a wrong password the new login fails too, so the 401 reaches the caller as
            // StatusCode.
            var refused = Handler("alice", "wrong").GetYears();
            Assert.Equal(HttpStatusCode.Unauthorized, refused.response.StatusCode);
        }

        [Fact]
        public void GetYearsGivesEveryYearAlsoWhenThereIsOnlyOne()
        {
            Assert.Equal(new[] { 2024, 2025 }, LoggedIn().GetYears().result.year);

            var single = LoggedIn("bob", "bob-pw").GetYears();
            Assert.Equal(0, single.status.code);
            Assert.Equal(new[] { 2025 }, single.result.year);
        }

        [Fact]
        public void SearchFiltersAndPagesTheHeaders()
        {
            var api = LoggedIn();
            Func<Archive.Search.OptionalParams, string[]> ids = filter => api.Search(2025, filter).result.mailHeader.Select(h => h.id).ToArray();

            Assert.Equal(new[] { "a2", "a3", "a4" }, ids(null));
            var single = api.Search(2025, new Archive.Search.OptionalParams { subject = "PLAN", direction = "In" });
            Assert.Equal(0, single.status.code);
            Assert.Equal("Project plan", single.result.mailHeader.Single().subject);
            Assert.Equal(new[] { "a2" }, ids(new Archive.Search.OptionalParams { from = "acme.example", body = "IS" }));
            // All filters must match at once; no 2025 mail matches both, so the list is empty.
            Assert.Empty(ids(new Archive.Search.OptionalParams { to = "bob@", attachmentName = "plan.txt" }));
            // A direction the back end does not know gives the same three hits as no filter.
            Assert.Equal(new[] { "a2", "a3", "a4" }, ids(new Archive.Search.OptionalParams { direction = "sideways" }));
            // Size 2, page 2 skips (2 - 1) * 2 = 2 hits and takes up to two more, leaving only a4
            // of the three.
            Assert.Equal(new[] { "a4" }, ids(new Archive.Search.OptionalParams { size = 2, page = 2 }));
            Assert.Equal(new[] { "a2", "a3" }, ids(new Archive.Search.OptionalParams { limit = 2 }));
        }

        [Fact]
        public void MailCallsReturnTheArchivedContent()
        {
            var api = LoggedIn();

            string mail = api.GetMail("a2", 2025).result.mailData;
            Assert.Contains("Subject: Project plan\r\n", mail);
            Assert.Contains("multipart/mixed", mail);
            Assert.Contains("<p>Here is the <b>plan</b> for the release.</p>", mail);
            Assert.Contains("filename=\"plan.txt\"", mail);

            string plain = api.GetMailPlain("a2", 2025).result.mailData;
            Assert.Contains("From: bob@acme.example\r\n", plain);
            Assert.EndsWith("\r\n\r\nHere is the plan for the release.", plain);
            Assert.DoesNotContain("plan.txt", plain);

            Assert.Equal("<p>Here is the <b>plan</b> for the release.</p>", api.GetBody("a2", 2025).result.data);

            var attachment = api.GetAttachment("a2", "plan.txt", 2025).result;
            Assert.Equal("text/plain", attachment.mimetype);
            Assert.Equal("Plan\n1. Draft\n2. Review\n3. Release\n", Encoding.UTF8.GetString(Convert.FromBase64String(attachment.data)));

            // Mails are found by id and year, so a2 is unknown in 2024 though it exists in 2025.
            Assert.Equal("Unknown mail a2", api.GetMail("a2", 2024).error.text);
            Assert.Equal("Unknown mail zz", api.GetMailPlain("zz", 2025).error.text);
            Assert.Equal("Unknown mail zz", api.GetBody("zz", 2025).error.text);
            Assert.Equal("Unknown attachment nothing.txt", api.GetAttachment("a2", "nothing.txt", 2025).error.text);
        }

        [Fact]
        public void SetPrivateFlagsAKnownMailOnly()
        {
            var api = LoggedIn();
            Assert.Equal("a3", api.SetPrivate("a3").result.data);
            Assert.Equal("Unknown mail zz", api.SetPrivate("zz").error.text);
        }

        [Fact]
        public void BlackWhiteListEntryGoesToTheLoggedInOrTheNamedUser()
        {
            var api = LoggedIn();

            var own = api.AddMailBlackWhiteListEntry("spam@spam.example", BlackWhiteListType.BWLT_BlackList);
            Assert.Equal(0, own.status.code);
            Assert.Null(own.error.text);
            // A Username or Customername in OptionalParams puts the entry on that user's or
            // customer's list instead of the logged-in user's.
            Assert.Null(api.AddMailBlackWhiteListEntry("friend@example.org", BlackWhiteListType.BWLT_WhiteList, new OptionalParams { Username = "bob" }).error.text);
            Assert.Null(api.AddMailBlackWhiteListEntry("friend@example.org", BlackWhiteListType.BWLT_WhiteList, new OptionalParams { Customername = "Globex" }).error.text);

            Assert.Equal("Unknown user or customer", api.AddMailBlackWhiteListEntry("friend@example.org", BlackWhiteListType.BWLT_WhiteList, new OptionalParams { Username = "nobody" }).error.text);
            Assert.Equal("address is empty", api.AddMailBlackWhiteListEntry(string.Empty, BlackWhiteListType.BWLT_BlackList).error.text);
        }

        [Fact]
        public void RightsProductsAndAddinSettingsAreTheUsers()
        {
            var api = LoggedIn();

            var rights = api.GetRights().result.userRights;
            // Assert.Equal against false, unlike a plain false check, also rejects a null value.
            Assert.Equal(false, rights.hasEncryption);
            Assert.Equal(false, rights.hasSendToArchive);
            Assert.Equal(true, rights.hasArchive);

            var products = api.GetEnabledProducts().result;
            Assert.True(products.mailfilter);
            Assert.False(products.webfilter);

            var settings = api.GetEmailClientAddinSettings().result;
            Assert.True(settings.markPrivate);
            Assert.False(settings.certificate);
        }

        [Fact]
        public void SpamReportListsTheQuarantinedMails()
        {
            Assert.Equal("prize@lottery.example: You have won\npharma@spam.example: Cheap pills", LoggedIn().ReleaseSpamReport().result.data);
        }

        [Fact]
        public void DebugLogMasksThePasswordAndCutsTheBody()
        {
            // Logger.Size is static configuration shared by all tests. It is set to 20 only around
            // the login and back to 0, which logs everything, in finally, even if the login
            // throws.
            ConfigWrapper.ConfigData.Logger.Size = 20;
            try
            {
                LoggedIn();
            }
            finally
            {
                ConfigWrapper.ConfigData.Logger.Size = 0;
            }

            // The logged request shows an empty token, since no session exists yet, and the
            // password as ***.
            Assert.Contains(m_Log.Logs, line => line.Contains("Login with Params: response=json&token=&username=alice&password=***"));
            Assert.DoesNotContain(m_Log.Logs, line => line.Contains("alice-pw"));
            // The body is cut after 20 characters: the opening brace 1, the quoted loginResponse
            // 15, the colon 1, the next brace 1, then the quote and r 2.
            Assert.Contains(m_Log.Logs, line => line.EndsWith("Data: {\"loginResponse\":{\"r\r\n"));
        }
    }
}
