using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Custom.Utils;
using NLog;
using WebApi.AddMailBlackWhiteListEntry;
using WebApi.Archive;
using WebApi.Archive.Attachment;
using WebApi.Archive.GetBody;
using WebApi.Archive.GetMail;
using WebApi.Archive.GetMailPlain;
using WebApi.Archive.Search;
using WebApi.Archive.SetPrivate;
using WebApi.Archive.Years;
using WebApi.Base;
using WebApi.GetEnabledProducts;
using WebApi.GetUserRights;
using WebApi.Internal.GetEmailClientAddinSettings;
using WebApi.Login;
using WebApi.Logout;
using WebApi.ReleaseSpamReport;

namespace WebApi
{
    /// <summary>
    /// Response from a Web Api Call
    /// </summary>
    public class Response
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public Response()
        {
            // Content starts empty rather than null, and StatusCode starts at OK until a caller
            // sets otherwise.
            Content = string.Empty;
            StatusCode = HttpStatusCode.OK;
        }
        /// <summary>
        /// Content of the Response
        /// </summary>
        public string Content { get; set; }
        /// <summary>
        /// Binary data of the Response
        /// </summary>
        public byte[] Data { get; set; }
        /// <summary>
        /// The Encoding for the Content and Data
        /// </summary>
        public Encoding ContentEncoding { get; set; }
        /// <summary>
        /// The Http Status Code of the Response
        /// </summary>
        public HttpStatusCode StatusCode { get; set; }
    }
    /// <summary>
    /// Web Api Calls
    /// </summary>
    public class WebApiHandler
    {
        /// <summary>
        /// Paths appended to ApiData.Url by CreateUrl. doAction also compares against the Login
        /// path so a rejected login is not answered with another login.
        /// </summary>
        private readonly string API_LOGIN = "Login";
        private readonly string API_LOGOUT = "Logout";

        private readonly string API_GETYEARS = "archive/GetYears";
        private readonly string API_SEARCH = "archive/Search";
        private readonly string API_GETMAIL = "archive/GetMail";
        private readonly string API_GETMAILPLAIN = "archive/GetMailPlain";
        private readonly string API_GETBODY = "archive/GetBody";
        private readonly string API_GETATTACHMENT = "archive/GetAttachment";
        private readonly string API_BLACKWHITELIST = "AddMailBlackWhiteListEntry";
        private readonly string API_GETRIGHTS = "GetRights";
        private readonly string API_RELEASESPAMREPORT = "mail/releaseSpamreport";
        private readonly string API_SETPRIVATE = "archive/SetPrivate";
        private readonly string API_GETENABLEDPRODUCTS = "GetEnabledProducts";
        private readonly string API_GETEMAILCLIENTADDINSETTINGS = "internal/GetEmailClientAddinSettings";

        /// <summary>
        /// One dictionary is reused for every call. Each API method clears and refills it before
        /// its request, so calls on one instance must not overlap.
        /// </summary>
        private Dictionary<string, object> m_Params;
        /// <summary>
        /// Null until Login succeeds, and then left out of the form entirely. After Logout it is
        /// empty and goes out as "token=" until the next Login.
        /// </summary>
        private string m_Token;
        private HttpHandler Handler { get; set; }
        private Logger Logger { get; set; }

        private ApiData m_ApiData;
        /// <summary>
        /// Data to Authenticate currently logged in User
        /// </summary>
        public ApiData ApiData
        {
            get { return m_ApiData; }
            set
            {
                m_ApiData = value;
                // The handler gets the new timeout at once.
                if (Handler != null)
                {
                    Handler.Timeout = m_ApiData.Timeout;
                }
            }
        }
        /// <summary>
        /// Timeout for the Web Requests
        /// </summary>
        public int Timeout
        {
            get
            {
                if (Handler == null)
                {
                    // 0 is returned when no handler exists.
                    return 0;
                }
                return Handler.Timeout;
            }
            set
            {
                if (Handler != null)
                {
                    Handler.Timeout = value;
                }
            }
        }
        /// <summary>
        /// WebApiHandler Constructor
        /// </summary>
        /// <param name="apiData">Needed Data for WebRequests</param>
        /// <param name="logger">NLog Logger</param>
        public WebApiHandler(ApiData apiData, Logger logger)
        {
            m_Params = new Dictionary<string, object>();
            // Handler must exist before ApiData is assigned, or the setter cannot pass the timeout
            // on.
            Handler = new HttpHandler(logger);
            ApiData = apiData;
            Logger = logger;
            Timeout = ApiData.Timeout;
            Logger.Debug("Web API WebApiHandler: BaseUrl={0}", ApiData.Url);
        }
        /// <summary>
        /// Cancel a Request
        /// </summary>
        public void Cancel()
        {
            // Aborts only the handler's most recent request.
            Handler.Cancel();
        }
        #region API
        /// <summary>
        /// Login with the supplied ApiDatas
        /// </summary>
        public LoginResponse Login()
        {
            // Login sends username and password with an empty token.
            SetParams(m_Params, string.Empty, ApiData);
            var data = doAction<Login.Login>(API_LOGIN) as LoginResponse;

            if (data != null)
            {
                // The token is only replaced when the reply carried a result; after a failed login
                // the previous token stays.
                if (data.result != null)
                {
                    m_Token = data.result.token;
                }
            }
            return data;
        }
        /// <summary>
        /// Logout from the Api
        /// </summary>
        public LogoutResponse Logout()
        {
            ResetParams(m_Params, m_Token);
            var data = doAction<Logout.Logout>(API_LOGOUT) as LogoutResponse;
            if (data != null)
            {
                // The token is cleared only when the logout reply carried a result.
                if (data.result != null)
                {
                    m_Token = string.Empty;
                }
            }
            return data;
        }
        /// <summary>
        /// Get the archive years of the currently logged on user
        /// </summary>
        public GetYearsResponse GetYears()
        {
            ResetParams(m_Params, m_Token);
            var data = doAction<GetYears>(API_GETYEARS) as GetYearsResponse;
            // When the typed parse fails, doAction sets status code 1 and keeps the raw reply.
            // Code 1 here makes the same text be read again in the single-year shape, whose one
            // year is appended to the list. If that parse also fails, the response is returned as
            // it is.
            if (data != null && data.status.code == 1)
            {
                var getYear = Util.Deserialize<GetYear>(data.response.Encoding.GetString(data.response.Data), Logger);
                if( getYear == null )
                {
                    return data;
                }
                //getYear contains missing yearResponses
                data.status = getYear.getYearsResponse.status;
                data.error = getYear.getYearsResponse.error;
                data.result.year.Add(getYear.getYearsResponse.result.year);
            }
            return data;
        }
        /// <summary>
        /// Search for mails in the archive
        /// </summary>
        /// <param name="year">the archive year</param>
        /// <param name="optionalParams">additional parameters for filtering the search result</param>
        public SearchListResponse Search(int year, Archive.Search.OptionalParams optionalParams = null)
        {
            SetParams(m_Params, m_Token, year, optionalParams);
            var data = doAction<SearchList>(API_SEARCH) as SearchListResponse;
            if (data != null && data.status.code == 1)
            {
                // Same fallback as GetYears, reading the raw text from status.content, where
                // doAction put it on a parse failure.
                var search = Util.Deserialize<Search>(data.status.content, Logger);
                if (search == null)
                {
                    return data;
                }
                //search contains missing searchResponses
                data.status = search.searchResponse.status;
                data.error = search.searchResponse.error;
                data.result.mailHeader.Add(search.searchResponse.result.mailHeader);
            }
            return data;
        }
        /// <summary>
        /// Get a mail from the archive
        /// </summary>
        /// <param name="mail_id">the mail id</param>
        /// <param name="year">the archive year</param>
        public GetMailResponse GetMail(string mail_id, int year)
        {
            // false sends the id under the key "mailid"; GetBody passes true and sends it as "id".
            SetParams(m_Params, m_Token, mail_id, year, false);
            var data = doAction<GetMail>(API_GETMAIL) as GetMailResponse;
            return data;
        }
        /// <summary>
        /// Get a mail from the archive in plain text format
        /// </summary>
        /// <param name="mail_id">the mail id</param>
        /// <param name="year">the archive year</param>
        public GetMailPlainResponse GetMailPlain(string mail_id, int year)
        {
            SetParams(m_Params, m_Token, mail_id, year, false);
            var data = doAction<GetMailPlain>(API_GETMAILPLAIN) as GetMailPlainResponse;
            return data;
        }
        /// <summary>
        /// Get the HTML body of a mail
        /// </summary>
        /// <param name="mail_id">the mail id</param>
        /// <param name="year">the archive year</param>
        public GetBodyResponse GetBody(string mail_id, int year)
        {
            SetParams(m_Params, m_Token, mail_id, year, true);
            var data = doAction<GetBody>(API_GETBODY) as GetBodyResponse;
            return data;
        }
        /// <summary>
        /// Get an attachment of a mail
        /// </summary>
        /// <param name="mail_id">the mail id</param>
        /// <param name="name">the name of the attachment</param>
        /// <param name="year">the archive year</param>
        public GetAttachmentResponse GetAttachment(string mail_id, string name, int year)
        {
            SetParams(m_Params, m_Token, mail_id, name, year);
            var data = doAction<GetAttachment>(API_GETATTACHMENT) as GetAttachmentResponse;
            return data;
        }
        /// <summary>
        /// Add an Email Address to the global blacklist/whitelist
        /// </summary>
        /// <param name="address">email address</param>
        /// <param name="type">black or whitelist</param>
        /// <param name="optionalParams">additional parameter for (mostly not needed for) listing the email address to an arbitrary user list</param>
        public AddMailBlackWhiteListEntryResponse AddMailBlackWhiteListEntry(string address, BlackWhiteListType type, AddMailBlackWhiteListEntry.OptionalParams optionalParams = null)
        {
            // ApiData is passed so the entry defaults to the logged-in user when no optional
            // parameters are given.
            SetParams(m_Params, m_Token, ApiData, address, type, optionalParams);
            var data = doAction<AddMailBlackWhiteListEntry.AddMailBlackWhiteListEntry>(API_BLACKWHITELIST) as AddMailBlackWhiteListEntryResponse;
            return data;
        }
        /// <summary>
        /// Get user rights related to addin functions
        /// </summary>
        public GetUserRightsResponse GetRights()
        {
            ResetParams(m_Params, m_Token);
            // Rights are requested by name; the list goes out as one "name=" pair per entry.
            var rights = new List<string> { "hasGrpTabMail", "hasGrpNewMail", "hasArchive", "hasEncryption", "hasSigning", "hasSpamReport", "hasInfoReport", "hasReportRequest", "hasBlacklist", "hasWhitelist", "hasSendToArchive" };
            m_Params["name"] = rights;
            var data = doAction<GetUserRights.GetUserRights>(API_GETRIGHTS) as GetUserRightsResponse;
            return data;
        }
        /// <summary>
        /// Report mail as spam
        /// </summary>
        public ReleaseSpamReportResponse ReleaseSpamReport()
        {
            ResetParams(m_Params, m_Token);
            var data = doAction<ReleaseSpamReport.ReleaseSpamReport>(API_RELEASESPAMREPORT) as ReleaseSpamReportResponse;
            return data;
        }

        /// <summary>
        /// Flags an e-mail in the archive as private. It's an old(name ist still partly e-mail). not used feature.
        /// </summary>
        /// <param name="mail_id">the mail id</param>
        public SetPrivateResponse SetPrivate(string mail_id)
        {
            // true sends the id under "id"; false would use "mail_id".
            SetParams(m_Params, m_Token, mail_id, true);
            var data = doAction<WebApi.Archive.SetPrivate.SetPrivate>(API_SETPRIVATE) as SetPrivateResponse;
            return data;
        }
        /// <summary>
        /// Get a list of products for which the currently logged on user has licenses
        /// </summary>
        public GetEnabledProductsResponse GetEnabledProducts()
        {
            ResetParams(m_Params, m_Token);
            var data = doAction<GetEnabledProducts.GetEnabledProducts>(API_GETENABLEDPRODUCTS) as GetEnabledProductsResponse;
            return data;
        }
        /// <summary>
        /// Get the settings of the globally deployed addin
        /// </summary>
        public GetEmailClientAddinSettingsResponse GetEmailClientAddinSettings()
        {
            ResetParams(m_Params, m_Token);
            var data = doAction<GetEmailClientAddinSettings>(API_GETEMAILCLIENTADDINSETTINGS) as GetEmailClientAddinSettingsResponse;
            return data;
        }
        #endregion
        #region Api Handling
        /// <summary>
        /// Template function for HttpRequest and JSon deserialisation
        /// </summary>
        /// <typeparam name="T">API Get Function, i.e.: WebApi.Archive.Years.GetYears, WebApi.Archive.Search.SearchList</typeparam>
        /// <param name="fnName">The function for the Request, i.e. GetYears, Search</param>
        /// <param name="loginAgain">false on the repeated call, so a second 401/403 is returned instead of logging in again</param>
        /// <returns>JSon object, after being deserialized</returns>
        private Base.Response doAction<T>(string fnName, bool loginAgain = true) where T : new()
        {
            Base.Response response;
            T data = new T();
            // The response is taken from a freshly built T before any request, so the failure
            // paths still return a typed, non-null response whose status and error keep their
            // defaults.
            response = Util.GetFirstProperty<Base.Response>(data);
            var requestUrl = CreateUrl(ApiData.Url, fnName);
            var httpResponse = DoRequest(requestUrl, m_Params, Handler, Logger);
            // Status is Success whenever a reply arrived, including HTTP error replies, because
            // the handler returns those instead of throwing. StatusCode then tells whether it was
            // a 200.
            if( httpResponse.Status == WebExceptionStatus.Success && httpResponse.StatusCode == HttpStatusCode.OK)
            {
                TimeSpan timeSpan = Util.Time(() =>
                {
                    data = Util.Deserialize<T>(httpResponse.Encoding.GetString(httpResponse.Data), Logger);
                });
                Logger.Debug("JSON Serialize took {0:#,0} ms", timeSpan.TotalMilliseconds);

                // A parse failure is reported as status code 1 with the raw text in
                // status.content. GetYears and Search rely on this to retry the text in another
                // shape.
                if (data == null)
                {
                    Logger.Error("Web API Handler: API call {0}: failed - unable to parse response stream", fnName);
                    response.status.code = 1;
                    response.status.content = httpResponse.Encoding.GetString(httpResponse.Data) ;
                    response.response = httpResponse;
                    return response;
                }
                // Taken again from the parsed object so the caller sees the server's status, error
                // and result.
                response = Util.GetFirstProperty<Base.Response>(data);
            }
            else if( httpResponse.Status == WebExceptionStatus.Success && (httpResponse.StatusCode == HttpStatusCode.Unauthorized || httpResponse.StatusCode == HttpStatusCode.Forbidden) )
            {
                //HTTP_UNAUTHORIZED = 401
                //HTTP_FORBIDDEN = 403
                if (fnName != API_LOGIN && loginAgain)
                {
                    // Login clears and refills the shared m_Params. The current call's parameters
                    // are therefore copied first and restored with the new token before the call
                    // is repeated once. Login itself and the repeated call are excluded so rejected
                    // credentials or a missing right do not trigger another login here.
                    var saveParams = new Dictionary<string, object>(m_Params);
                    Logger.Error("Web API WebApiHandler:  API call {0}: failed{1}", fnName, httpResponse.ToString());
                    this.Login();
                    saveParams["token"] = m_Token;

                    m_Params = saveParams;
                    return this.doAction<T>(fnName, false);
                }
            }
            // Each path that ends here attaches the raw HTTP reply, including non-200 statuses and
            // network failures.
            response.response = httpResponse;
            return response;
        }
        private static HttpResponse DoRequest(string url, Dictionary<string, object> paramsDict, HttpHandler handler, Logger logger)
        {
            HttpWebResponse httpWebResponse = null;
            HttpResponse httpResponse = null;
            WebException exception = null;
            TimeSpan timeSpan = TimeSpan.MinValue;
            Dictionary<string, object> paramsDictTemp = null;
            string logparams;

            // Values are URL-encoded and turned into bytes with Encoding.Default, the system ANSI
            // code page on .NET Framework.
            var postData_string = CreatePostDataString(paramsDict, Encoding.Default);
            var postData = CreatePostDataByteArray(postData_string, Encoding.Default);

            timeSpan = Util.Time(() =>
            {
                try
                {
                    // Only WebException is caught. The handler rethrows it only when no response
                    // arrived, so exception stays null whenever a response exists.
                    httpWebResponse = handler.Post(url, postData);
                }
                catch(WebException ex)
                {
                    exception = ex;
                }
            });

            if (paramsDict.ContainsKey("password"))
            {
                // The password is masked on a copy so paramsDict keeps the real value. The logged
                // text is escaped as UTF-8, so non-ASCII characters can look different from the
                // bytes actually sent.
                paramsDictTemp = new Dictionary<string, object>(paramsDict);
                paramsDictTemp["password"] = "***";
                logparams = CreatePostDataString(paramsDictTemp, Encoding.UTF8);
            }
            else
            {
                //no password in debug log
                logparams = postData_string;
            }
            logger.Debug("API Request: {0} with Params: {1} took: {2:#,0} ms", url, logparams, timeSpan.TotalMilliseconds);
            // Null comes back when the handler returned null and no WebException was caught.
            httpResponse = GetResponse(httpWebResponse, exception, timeSpan);
            if (httpWebResponse != null)
            {
                // Closing the reply frees its connection for the next request.
                httpWebResponse.Close();
            }
            if (httpResponse != null)
            {
                logger.Debug("API Request Data: {0}", httpResponse.ToString());
            }

            return httpResponse;
        }

        private static string CreateUrl(string baseUrl, string fnName)
        {
            // Trailing slashes on the base are dropped so exactly one separates it from the path,
            // e.g. "base//" and "Login" give "base/Login".
            return string.Format("{0}/{1}", baseUrl.TrimEnd(new char[] { '/' }), fnName);
        }
        private static byte[] CreatePostDataByteArray(Dictionary<string, object> dict, Encoding encoding)
        {
            string postData = CreatePostDataString(dict, encoding);
            return encoding.GetBytes(postData);
        }

        private static byte[] CreatePostDataByteArray(string postData, Encoding encoding)
        {
            return encoding.GetBytes(postData);
        }

        /// <summary>
        /// Builds key=value pairs joined by '&amp;'. Null values are left out entirely, while an
        /// empty string still gives "key=". Keys are not encoded. A List&lt;string&gt; repeats its
        /// key, e.g. response "json", token null and name [a, b] give
        /// "response=json&amp;name=a&amp;name=b".
        /// </summary>
        private static string CreatePostDataString(Dictionary<string, object> dict, Encoding encoding)
        {
            var data_builder = new StringBuilder();

            foreach (var key in dict.Keys)
            {
                if(dict[key] != null)
                {
                    if(dict[key] is List<string>)
                    {
                        List<string> list = dict[key] as List<string>;
                        foreach(var str in list)
                        {
                            data_builder.AppendFormat("{0}={1}&", key, System.Web.HttpUtility.UrlEncode(str, encoding));
                        }
                    }
                    else
                        data_builder.AppendFormat("{0}={1}&", key, System.Web.HttpUtility.UrlEncode(dict[key].ToString(), encoding));
                }
                
            }
            // Drops the last '&'; an empty dictionary gives an empty string.
            return data_builder.ToString().TrimEnd(new char[] { '&' });
        }

        private static HttpResponse GetResponse(HttpWebResponse httpWebResponse, WebException ex, TimeSpan timeSpan)
        {
            HttpResponse response = null;
            // Network failure: Status holds the failure kind and Data the exception message.
            // StatusCode stays at its default of 0.
            if (httpWebResponse == null && ex != null)
            {
                response = new HttpResponse()
                {
                    Status = ex.Status,
                    TotalRequestTime = timeSpan,
                    Encoding = Encoding.Default,
                    Data = Encoding.Default.GetBytes(ex.Message),
                };
            }
            else if (httpWebResponse != null)
            {
                response = new HttpResponse()
                {
                    Status = WebExceptionStatus.Success,
                    StatusCode = httpWebResponse.StatusCode,
                    Data = GetData(httpWebResponse.GetResponseStream()),
                    Encoding = string.IsNullOrEmpty(httpWebResponse.CharacterSet) ? Encoding.Default : Encoding.GetEncoding(httpWebResponse.CharacterSet),
                    TotalRequestTime = timeSpan,
                };
            }

            return response;
        }

        private static byte[] GetData(Stream stream)
        {
            byte[] data = null;
            using (MemoryStream memoryStream = new MemoryStream())
            {
                // The whole body is read into memory, so mails and attachments come back as one
                // array.
                stream.CopyTo(memoryStream);
                data = memoryStream.ToArray();
            }
            return data;
        }
        /// <summary>
        /// Resets the parameters for a REST Call
        /// </summary>
        /// <param name="dictParams">The dictionary storing the parameters</param>
        /// <param name="token">The token returned by Login, ensuring a unique session</param>
        /// <param name="responseType">The response format JSON(default) or XML</param>
        private static void ResetParams(Dictionary<string, object> dictParams, string token, string responseType = "json")
        {
            if(dictParams == null)
                dictParams = new Dictionary<string, object>();
            else
                dictParams.Clear();
            // Every call starts with only the response format and the token; the overloads add
            // their own keys after this.
            dictParams["response"] = responseType;
            dictParams["token"] = token;
        }
        /// <summary>
        /// Sets the parameters for a login call
        /// </summary>
        /// <param name="dictParams">The dictionary storing the parameters</param>
        /// <param name="token">The token returned by Login, ensuring a unique session</param>
        /// <param name="apiData">api Data for the HTTP-Web Request, i.e. username, password</param>
        /// <param name="responseType">The response format JSON(default) or XML</param>
        private static void SetParams(Dictionary<string, object> dictParams, string token, ApiData apiData, string responseType = "json")
        {
            ResetParams(dictParams, token, responseType);
            // The password goes out as a plain form field; DoRequest masks it only in the debug
            // log.
            dictParams["username"] = apiData.Username;
            dictParams["password"] = apiData.Password;
        }
        
        /// <summary>
        /// Sets the parameters for a Search call
        /// </summary>
        /// <param name="dictParams">The dictionary storing the parameters</param>
        /// <param name="token">The token returned by Login, ensuring a unique session</param>
        /// <param name="year">year of mailidentifier date</param>
        /// <param name="optionalParams">specify the direction the return mails are from, 'in', 'out' or 'both' to filter. IMPORTANT: Value is case sensitive!</param>
        /// <param name="responseType">The response format JSON(default) or XML</param>
        private static void SetParams(Dictionary<string, object> dictParams, string token, int year, Archive.Search.OptionalParams optionalParams = null, string responseType = "json")
        {
            ResetParams(dictParams, token, responseType);
            dictParams["year"] = year;
            // Without optional parameters only year, token and format are sent.
            if (optionalParams == null)
                return;
            // Null or empty filters are left out rather than sent empty. attachmentName goes out
            // under the key "attachment".
            if (!string.IsNullOrEmpty(optionalParams.from)) dictParams["from"] = optionalParams.from;
            if (!string.IsNullOrEmpty(optionalParams.to)) dictParams["to"] = optionalParams.to;
            if (!string.IsNullOrEmpty(optionalParams.subject)) dictParams["subject"] = optionalParams.subject;
            if (!string.IsNullOrEmpty(optionalParams.body)) dictParams["body"] = optionalParams.body;
            if (!string.IsNullOrEmpty(optionalParams.attachmentName)) dictParams["attachment"] = optionalParams.attachmentName;
            // Direction is checked ignoring case and sent in lower case. Any other non-empty value
            // is replaced with "both", and an empty one sends nothing.
            if (!string.IsNullOrEmpty(optionalParams.direction))
            {
                /**
                 * Die Direction wird im AddIn gesetzt, daher hier die einfache Prüfung möglich
                 */
                if (optionalParams.direction.ToLower() == "in" || optionalParams.direction.ToLower() == "out" || optionalParams.direction.ToLower() == "both")
                {
                    dictParams["direction"] = optionalParams.direction.ToLower();
                }
                else
                {
                    dictParams["direction"] = "both";
                }
            }
            // int.MaxValue marks a paging value as unset; only other values are sent.
            if (optionalParams.size != int.MaxValue) dictParams["size"] = optionalParams.size;
            if (optionalParams.limit != int.MaxValue) dictParams["limit"] = optionalParams.limit;
            if (optionalParams.page != int.MaxValue) dictParams["page"] = optionalParams.page;
        }
        /// <summary>
        /// Sets the parameters for a SetPrivate call
        /// </summary>
        /// <param name="dictParams">The dictionary storing the parameters</param>
        /// <param name="token">The token returned by Login, ensuring a unique session</param>
        /// <param name="mail_id">ID of the mail to be returned</param>
        /// <param name="isId">signals that this is an identifier</param>
        /// <param name="responseType">The response format JSON(default) or XML</param>
        private static void SetParams(Dictionary<string, object> dictParams, string token, string mail_id, bool isId = false, string responseType = "json")
        {
            ResetParams(dictParams, token, responseType);
            // isId picks the form key, either "id" or "mail_id".
            if (isId)
                dictParams["id"] = mail_id;
            else
                dictParams["mail_id"] = mail_id;
        }
        /// <summary>
        /// Sets the parameters for a GetBody call
        /// </summary>
        /// <param name="dictParams">The dictionary storing the parameters</param>
        /// <param name="token">The token returned by Login, ensuring a unique session</param>
        /// <param name="mail_id">ID of the mail to be returned</param>
        /// <param name="year">year of mailidentifier date</param>
        /// <param name="isId">signals that this is an identifier</param>
        /// <param name="responseType">The response format JSON(default) or XML</param>
        private static void SetParams(Dictionary<string, object> dictParams, string token, string mail_id, int year, bool isId = false, string responseType = "json")
        {
            // Here the non-id key is "mailid", unlike the "mail_id" of the overload above.
            ResetParams(dictParams, token, responseType);
            //mandatory
            dictParams["year"] = year;

            //optional
            if (isId)
                dictParams["id"] = mail_id;
            else
                dictParams["mailid"] = mail_id;
        }
        /// <summary>
        /// Sets the parameters for an Attachment call
        /// </summary>
        /// <param name="dictParams">The dictionary storing the parameters</param>
        /// <param name="token">The token returned by Login, ensuring a unique session</param>
        /// <param name="mail_id">ID of the mail to be returned</param>
        /// <param name="name">The name of the attachment</param>
        /// <param name="year">year of mailidentifier date</param>
        /// <param name="responseType">The response format JSON(default) or XML</param>
        private static void SetParams(Dictionary<string, object> dictParams, string token, string mail_id, string name, int year, string responseType = "json")
        {
            ResetParams(dictParams, token, responseType);
            // An attachment is addressed by mail id, attachment name and archive year together.
            dictParams["id"] = mail_id;
            dictParams["name"] = name;
            dictParams["year"] = year;
        }
        /// <summary>
        /// Sets the parameters for a AddMailBlackWhiteListEntry call
        /// </summary>
        /// <param name="dictParams">The dictionary storing the parameters</param>
        /// <param name="token">The token returned by Login, ensuring a unique session</param>
        /// <param name="apiData">api Data for the HTTP-Web Request, i.e. username, password</param>
        /// <param name="address">the or email for the list to be returned</param>
        /// <param name="type">BlackList or WhiteList</param>
        /// <param name="optionalParams">the user, the entry belongs to. By default the user currently logged on.</param>
        /// <param name="responseType">The response format JSON(default) or XML</param>
        private static void SetParams(Dictionary<string, object> dictParams, string token, ApiData apiData, string address, BlackWhiteListType type, AddMailBlackWhiteListEntry.OptionalParams optionalParams = null, string responseType = "json")
        {
            ResetParams(dictParams, token, responseType);
            dictParams["address"] = address;
            // The enum goes out as its integer value.
            dictParams["type"] = (int)type;
            // Without optionalParams the entry goes to the logged-in user. With them, username and
            // customername are sent only when non-empty, so an empty Username sends no username at
            // all.
            if (optionalParams == null)
            {
                dictParams["username"] = apiData.Username;
            }
            else
            {
                if (!string.IsNullOrEmpty(optionalParams.Username)) { dictParams["username"] = optionalParams.Username; }
                if (!string.IsNullOrEmpty(optionalParams.Customername)) { dictParams["customername"] = optionalParams.Customername; }
            }
        }
        #endregion
    }
    namespace Base
    {
        /// <summary>
        /// Data for web api call
        /// </summary>
        public class Response
        {
            /// <summary>
            /// response stays null until doAction attaches the HTTP reply.
            /// </summary>
            public Response()
            {
                status = new Status();
                error = new Error();
                response = null;
            }
            /// <summary>
            /// Status of response, regardless of its end result
            /// </summary>
            public Status status { get; set; }
            /// <summary>
            /// Error of response, only if it is flawed
            /// </summary>
            public Error error { get; set; }
            /// <summary>
            /// Response from web api call
            /// </summary>
            public HttpResponse response { get; set; }
        }
    }
    namespace AddMailBlackWhiteListEntry
    {
        /// <summary>
        /// Optional parameters
        /// </summary>
        public class OptionalParams
        {
            public string Username { get; set; }
            public string Customername { get; set; }
        }
        /// <summary>
        /// Empty: nothing in this reply's result is read.
        /// </summary>
        public class Result
        {
            //no fields
        }
        public class AddMailBlackWhiteListEntryResponse : Base.Response
        {
            public AddMailBlackWhiteListEntryResponse()
            {
                result = new Result();
            }
            public Result result { get; set; }
        }
        /// <summary>
        /// Wrapper for the reply's top-level object. Like every wrapper below, it has one property
        /// holding the typed response, created in the constructor so doAction can read it before
        /// any reply exists.
        /// </summary>
        public class AddMailBlackWhiteListEntry
        {
            public AddMailBlackWhiteListEntry()
            {
                addMailBlackWhiteListEntryResponse = new AddMailBlackWhiteListEntryResponse();
            }
            public AddMailBlackWhiteListEntryResponse addMailBlackWhiteListEntryResponse { get; set; }
        }
    }

    namespace Archive
    {
        namespace Attachment
        {
            public class Result
            {
                public string data { get; set; }
                public string mimetype { get; set; }
                public string filename { get; set; }
            }
            public class GetAttachmentResponse : Base.Response
            {
                public GetAttachmentResponse()
                {
                    result = new Result();
                }
                public Result result { get; set; }
            }
            public class GetAttachment
            {
                public GetAttachment()
                {
                    getAttachmentResponse = new GetAttachmentResponse();
                }
                public GetAttachmentResponse getAttachmentResponse { get; set; }
            }
        }
        namespace GetBody
        {
            public class Result
            {
                public string data { get; set; }
            }
            public class GetBodyResponse : Base.Response
            {
                public GetBodyResponse()
                {
                    result = new Result();
                }
                public Result result { get; set; }
                
            }
            public class GetBody
            {
                public GetBody()
                {
                    getBodyResponse = new GetBodyResponse();
                }
                public GetBodyResponse getBodyResponse { get; set; }
            }
        }
        namespace GetMail
        {
            public class Result
            {
                public string mailData { get; set; }
            }
            public class GetMailResponse : Base.Response
            {
                public GetMailResponse()
                {
                    result = new Result();
                }
                /// <summary>
                /// Mail data, including possibly a signature card and optionally a header delimiter
                /// </summary>
                public Result result { get; set; }
            }
            public class GetMail
            {
                public GetMail()
                {
                    getMailResponse = new GetMailResponse();
                }
                public GetMailResponse getMailResponse { get; set; }
            }
        }
        namespace GetMailPlain
        {
            public class Result
            {
                /// <summary>
                /// mail data, as plain text without any attachment
                /// </summary>
                public string mailData { get; set; }
            }
            public class GetMailPlainResponse : Base.Response
            {
                public GetMailPlainResponse()
                {
                    result = new Result();
                }
                public Result result { get; set; }
            }
            public class GetMailPlain
            {
                public GetMailPlain()
                {
                    getMailPlainResponse = new GetMailPlainResponse();
                }
                public GetMailPlainResponse getMailPlainResponse { get; set; }
            }
        }
        namespace Years
        {
            /// <summary>
            /// List form of the years result, used for the normal GetYears reply.
            /// </summary>
            public class ResultList
            {
                public ResultList()
                {
                    year = new List<int>();
                }
                public List<int> year { get; set; }
            }
            public class Result
            {
                public int year { get; set; }
            }
            public class GetYearResponse : Base.Response
            {
                public GetYearResponse()
                {
                    result = new Result();
                }
                public Result result { get; set; }
            }
            public class GetYearsResponse : Base.Response
            {
                public GetYearsResponse()
                {
                    result = new ResultList();
                }
                public ResultList result { get; set; }
            }
            /// <summary>
            /// Single-year shape that GetYears falls back to. Its property shares the
            /// getYearsResponse name with GetYears, so the same reply text can be read into either
            /// shape.
            /// </summary>
            public class GetYear
            {
                public GetYear()
                {
                    getYearsResponse = new GetYearResponse();
                }
                public GetYearResponse getYearsResponse { get; set; }
            }
            public class GetYears
            {
                public GetYears()
                {
                    getYearsResponse = new GetYearsResponse();
                }
                public GetYearsResponse getYearsResponse { get; set; }
            }
        }
    }
}
