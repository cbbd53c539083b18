// Stand-in for the product's back end, which can't be had here: answers the web api paths that
// WebApiHandler calls with replies built from the library's own response classes.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Web;
using Custom.Utils;
using Newtonsoft.Json;
using WebApi.Archive.Search;
using WebApi.Archive.Years;
using WebApi.GetUserRights;

namespace Backend
{
    /// <summary>
    /// Serves the web api on an HttpListener, one request at a time. Every call but Login needs
    /// the token of a live session and is refused with 401 without one.
    /// </summary>
    public class BackendServer
    {
        private const int ERROR_INPUT = 2;
        private const int ERROR_UNKNOWN = 3;
        private const int ERROR_LOGIN = 4;

        private readonly HttpListener m_Listener;
        private readonly string m_PrefixPath;
        private readonly BackendData m_Data;
        private readonly Dictionary<string, User> m_Sessions;
        private readonly Dictionary<string, Func<NameValueCollection, User, object>> m_Calls;
        private Thread m_Thread;

        /// <summary>
        /// Stand-in back end
        /// </summary>
        /// <param name="prefix">URL prefix to listen on, e.g. http://127.0.0.1:8080/</param>
        /// <param name="dataFile">path of the JSON data file</param>
        public BackendServer(string prefix, string dataFile)
        {
            m_Listener = new HttpListener();
            m_Listener.Prefixes.Add(prefix);
            m_PrefixPath = new Uri(prefix).AbsolutePath;
            m_Data = JsonConvert.DeserializeObject<BackendData>(File.ReadAllText(dataFile));
            m_Sessions = new Dictionary<string, User>();
            m_Calls = new Dictionary<string, Func<NameValueCollection, User, object>>
            {
                { "Logout", Logout },
                { "archive/GetYears", GetYears },
                { "archive/Search", Search },
                { "archive/GetMail", GetMail },
                { "archive/GetMailPlain", GetMailPlain },
                { "archive/GetBody", GetBody },
                { "archive/GetAttachment", GetAttachment },
                { "archive/SetPrivate", SetPrivate },
                { "AddMailBlackWhiteListEntry", AddMailBlackWhiteListEntry },
                { "GetRights", GetRights },
                { "mail/releaseSpamreport", ReleaseSpamReport },
                { "GetEnabledProducts", GetEnabledProducts },
                { "internal/GetEmailClientAddinSettings", GetEmailClientAddinSettings },
            };
        }

        /// <summary>
        /// Starts listening
        /// </summary>
        public void Start()
        {
            m_Listener.Start();
            m_Thread = new Thread(Listen) { IsBackground = true };
            m_Thread.Start();
        }

        /// <summary>
        /// Stops listening
        /// </summary>
        public void Stop()
        {
            m_Listener.Close();
            m_Thread.Join();
        }

        private void Listen()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = m_Listener.GetContext();
                }
                catch (Exception) when (!m_Listener.IsListening)
                {
                    return;
                }
                Answer(context);
            }
        }

        private void Answer(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string path = request.Url.AbsolutePath.Substring(Math.Min(m_PrefixPath.Length, request.Url.AbsolutePath.Length));
            NameValueCollection form;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                form = HttpUtility.ParseQueryString(reader.ReadToEnd());
            }
            form.Add(request.QueryString);

            User user;
            m_Sessions.TryGetValue(form["token"] ?? string.Empty, out user);
            Func<NameValueCollection, User, object> call;
            object reply = null;
            int status = 200;
            try
            {
                if (path == "Login")
                    reply = Login(form);
                else if (!m_Calls.TryGetValue(path, out call))
                    status = 404;
                else if (user == null)
                    status = 401;
                else
                    reply = call(form, user);
            }
            catch (Exception exception)
            {
                status = 500;
                Console.WriteLine(exception);
            }
            Console.WriteLine("{0} /{1} user={2} agent={3} -> {4}", request.HttpMethod, path, user != null ? user.username : form["username"], request.UserAgent, status);

            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json; charset=utf-8";
            byte[] body = Encoding.UTF8.GetBytes(reply == null ? string.Empty : JsonConvert.SerializeObject(reply, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }));
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        /// <summary>
        /// Sets the error of a reply: status and error carry the same non-zero code.
        /// </summary>
        private static T Fail<T>(T reply, int code, string text)
        {
            WebApi.Base.Response response = Util.GetFirstProperty<WebApi.Base.Response>(reply);
            response.status.code = response.error.code = code;
            response.status.content = "error";
            response.error.text = text;
            return reply;
        }

        private object Login(NameValueCollection form)
        {
            var reply = new WebApi.Login.Login();
            User user = m_Data.users.Find(u => u.username == form["username"] && u.password == form["password"]);
            if (user == null)
                return Fail(reply, ERROR_LOGIN, "Wrong username or password");
            string token = Guid.NewGuid().ToString("N");
            m_Sessions[token] = user;
            reply.loginResponse.result = new WebApi.Login.Result
            {
                username = new WebApi.Login.Username { content = user.username, uid = user.uid },
                token = token,
                type = user.type,
            };
            return reply;
        }

        private object Logout(NameValueCollection form, User user)
        {
            m_Sessions.Remove(form["token"]);
            var reply = new WebApi.Logout.Logout();
            reply.logoutResponse.result = "Logged out " + user.username;
            return reply;
        }

        private object GetYears(NameValueCollection form, User user)
        {
            List<int> years = user.mails.Select(m => m.year).Distinct().OrderBy(y => y).ToList();
            if (years.Count == 1)
            {
                var single = new GetYear();
                single.getYearsResponse.result.year = years[0];
                return single;
            }
            var reply = new GetYears();
            reply.getYearsResponse.result.year = years;
            return reply;
        }

        private object Search(NameValueCollection form, User user)
        {
            int year, limit, size, page;
            if (!int.TryParse(form["year"], out year))
                return Fail(new SearchList(), ERROR_INPUT, "year is required");
            string direction = form["direction"];
            IEnumerable<MailHeader> hits = user.mails
                .Where(m => m.year == year && Contains(m.from, form["from"]) && Contains(m.to, form["to"])
                    && Contains(m.subject, form["subject"]) && Contains(m.text, form["body"])
                    && (form["attachment"] == null || m.attachments.Any(a => Contains(a.filename, form["attachment"])))
                    && (direction == null || string.Equals(direction, "both", StringComparison.OrdinalIgnoreCase) || string.Equals(direction, m.direction, StringComparison.OrdinalIgnoreCase)))
                .Select(m => new MailHeader { id = m.id, from = m.from, to = m.to, subject = m.subject, date = m.date });
            if (int.TryParse(form["limit"], out limit))
                hits = hits.Take(limit);
            if (int.TryParse(form["size"], out size))
                hits = hits.Skip(((int.TryParse(form["page"], out page) ? page : 1) - 1) * size).Take(size);

            List<MailHeader> headers = hits.ToList();
            if (headers.Count == 1)
            {
                var single = new WebApi.Archive.Search.Search();
                single.searchResponse.result.mailHeader = headers[0];
                return single;
            }
            var reply = new SearchList();
            reply.searchResponse.result.mailHeader = headers;
            return reply;
        }

        private static bool Contains(string value, string filter)
        {
            return filter == null || (value ?? string.Empty).IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// The user's mail named by the id field and the year; sets the reply's error when there is
        /// none.
        /// </summary>
        private static Mail FindMail(User user, NameValueCollection form, string idKey, object reply)
        {
            int year;
            if (!int.TryParse(form["year"], out year))
            {
                Fail(reply, ERROR_INPUT, "year is required");
                return null;
            }
            Mail mail = user.mails.Find(m => m.id == form[idKey] && m.year == year);
            if (mail == null)
                Fail(reply, ERROR_UNKNOWN, "Unknown mail " + form[idKey]);
            return mail;
        }

        private object GetMail(NameValueCollection form, User user)
        {
            var reply = new WebApi.Archive.GetMail.GetMail();
            Mail mail = FindMail(user, form, "mailid", reply);
            if (mail != null)
                reply.getMailResponse.result.mailData = mail.ToMime();
            return reply;
        }

        private object GetMailPlain(NameValueCollection form, User user)
        {
            var reply = new WebApi.Archive.GetMailPlain.GetMailPlain();
            Mail mail = FindMail(user, form, "mailid", reply);
            if (mail != null)
                reply.getMailPlainResponse.result.mailData = mail.ToPlainText();
            return reply;
        }

        private object GetBody(NameValueCollection form, User user)
        {
            var reply = new WebApi.Archive.GetBody.GetBody();
            Mail mail = FindMail(user, form, "id", reply);
            if (mail != null)
                reply.getBodyResponse.result.data = mail.html;
            return reply;
        }

        private object GetAttachment(NameValueCollection form, User user)
        {
            var reply = new WebApi.Archive.Attachment.GetAttachment();
            Mail mail = FindMail(user, form, "id", reply);
            if (mail == null)
                return reply;
            MailAttachment attachment = mail.attachments.Find(a => a.filename == form["name"]);
            if (attachment == null)
                return Fail(reply, ERROR_UNKNOWN, "Unknown attachment " + form["name"]);
            reply.getAttachmentResponse.result = new WebApi.Archive.Attachment.Result { data = attachment.content, mimetype = attachment.mimetype, filename = attachment.filename };
            return reply;
        }

        private object SetPrivate(NameValueCollection form, User user)
        {
            var reply = new WebApi.Archive.SetPrivate.SetPrivate();
            Mail mail = user.mails.Find(m => m.id == form["id"]);
            if (mail == null)
                return Fail(reply, ERROR_UNKNOWN, "Unknown mail " + form["id"]);
            mail.isPrivate = true;
            reply.setPrivateResponse.result.data = mail.id;
            return reply;
        }

        private object AddMailBlackWhiteListEntry(NameValueCollection form, User user)
        {
            var reply = new WebApi.AddMailBlackWhiteListEntry.AddMailBlackWhiteListEntry();
            string address = form["address"];
            int type;
            if (string.IsNullOrEmpty(address))
                return Fail(reply, ERROR_INPUT, "address is empty");
            if (!int.TryParse(form["type"], out type) || (type != 1 && type != 2))
                return Fail(reply, ERROR_INPUT, "type must be 1 (blacklist) or 2 (whitelist)");
            ListOwner owner = form["username"] != null
                ? (ListOwner)m_Data.users.Find(u => u.username == form["username"])
                : m_Data.customers.Find(c => c.name == form["customername"]);
            if (owner == null)
                return Fail(reply, ERROR_UNKNOWN, "Unknown user or customer");
            (type == 1 ? owner.blacklist : owner.whitelist).Add(address);
            Console.WriteLine("{0} added to the {1} of {2}", address, type == 1 ? "blacklist" : "whitelist", form["username"] ?? "customer " + form["customername"]);
            return reply;
        }

        private object GetRights(NameValueCollection form, User user)
        {
            var reply = new GetUserRights();
            string[] names = form.GetValues("name") ?? new string[0];
            UserRights rights = reply.getUserRightsResponse.result.userRights;
            foreach (PropertyInfo right in typeof(UserRights).GetProperties())
            {
                right.SetValue(rights, names.Contains(right.Name) ? right.GetValue(user.rights) : null);
            }
            return reply;
        }

        private object ReleaseSpamReport(NameValueCollection form, User user)
        {
            var reply = new WebApi.ReleaseSpamReport.ReleaseSpamReport();
            reply.releaseSpamReportResponse.result.data = string.Join("\n", user.quarantine.Select(q => q.from + ": " + q.subject));
            return reply;
        }

        private object GetEnabledProducts(NameValueCollection form, User user)
        {
            var reply = new WebApi.GetEnabledProducts.GetEnabledProducts();
            reply.getEnabledProductsResponse.result = user.products;
            return reply;
        }

        private object GetEmailClientAddinSettings(NameValueCollection form, User user)
        {
            var reply = new WebApi.Internal.GetEmailClientAddinSettings.GetEmailClientAddinSettings();
            Customer customer = m_Data.customers.Find(c => c.name == user.customer);
            if (customer == null)
                return Fail(reply, ERROR_UNKNOWN, "Unknown customer " + user.customer);
            reply.getEmailClientAddinSettingsResponse.result = customer.addinSettings;
            return reply;
        }
    }
}
