using System;
using System.IO;
using System.Net;
using Custom.Utils;
using NLog;

namespace WebApi
{
    /// <summary>
    /// Wraps HttpWebRequest for the web API. One instance keeps a single cookie container, so
    /// cookies set by one reply are sent with every later request through the same handler.
    /// </summary>
    public class HttpHandler
    {
        private int m_Timeout;
        private CookieContainer m_CookieContainer;
        private HttpWebRequest m_request;
        private string m_Version;

        /// <summary>
        /// Handler of WebRequest and Responce for Webpage
        /// </summary>
        /// <param name="logger">NLog Logger object for logging</param>
        public HttpHandler(Logger logger)
        {
            Logger = logger;
            m_CookieContainer = new CookieContainer();
            m_request = null;
            m_Version = ConfigFunctions.GetProductVersionFromRegistry(logger);
        }

        private Logger Logger { get; set; }
        /// <summary>
        /// Timeout for Web Request/Response
        /// </summary>
        public int Timeout
        { get { return m_Timeout; } set { m_Timeout = value; } }

        /// <summary>
        /// Method needs to be passed as a parameter to a ServerCertificateValidationCallback.
        /// </summary>
        /// <param name="sender">An object that contains state information for this validation.</param>
        /// <param name="certification">The certificate used to authenticate the remote party.</param>
        /// <param name="chain">The chain of certificate authorities associated with the remote certificate.</param>
        /// <param name="sslPolicyErrors">One or more errors associated with the remote certificate.</param>
        /// <returns>Returns true only if the certificate was validated without errors.</returns>
        public bool AcceptAllCertificates(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certification, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            // The certificate passes only when the platform reports no SSL policy errors. The
            // callback is set on each request, not process-wide.
            return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
        }

        /// <summary>
        /// HTTP GET Verb Call for an Url
        /// </summary>
        /// <param name="url">Url to Call with GET Verb</param>
        /// <returns>Html Response Data</returns>
        public HttpWebResponse Get(string url)
        {
            HttpWebResponse response = null;

            var request = WebRequest.CreateHttp(url);

            // Only the latest request is kept, so Cancel can abort that one but none started
            // earlier.
            m_request = request;
            request.Method = "GET";
            request.ContentType = "application/x-www-form-urlencoded";
            // The User-Agent is the configured name, a space and the product version read from the
            // registry; the same version also goes into the configured version header.
            request.UserAgent = Properties.Settings.Default.UserAgent + " " + m_Version;
            request.Headers.Add(Properties.Settings.Default.HttpVersionHeader, m_Version);
            // Milliseconds, as HttpWebRequest.Timeout expects.
            request.Timeout = m_Timeout;
            request.CookieContainer = m_CookieContainer;
            request.ServerCertificateValidationCallback = AcceptAllCertificates;
            try
            {
                response = request.GetResponse() as HttpWebResponse;

            }
            catch (WebException exception)
            {
                Logger.Error(exception);
                // HTTP error statuses such as 401 or 500 arrive as a WebException carrying the
                // response. That response is returned so callers can read its status code.
                // Failures without any response, such as a timeout or a refused connection, are
                // rethrown.
                response = exception.Response as HttpWebResponse;
                if (response == null)
                {
                    throw;
                }
            }
            catch (Exception exception)
            {
                // Any other exception is logged and swallowed, so the caller gets null.
                Logger.Error(exception);
            }
            return response;
        }
        /// <summary>
        /// HTTP POST Verb Call for an Url
        /// </summary>
        /// <param name="url">Url to Call with POST Verb</param>
        /// <param name="postData">Post Data for Request</param>
        /// <returns>Html Response Data</returns>
        public HttpWebResponse Post(string url, byte[] postData)
        {
            HttpWebResponse response = null;

            var request = WebRequest.CreateHttp(url);

            m_request = request;

            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            request.UserAgent = Properties.Settings.Default.UserAgent + " " + m_Version;
            request.Headers.Add(Properties.Settings.Default.HttpVersionHeader, m_Version);
            request.Timeout = m_Timeout;
            request.CookieContainer = m_CookieContainer;
            // ContentLength must be set before GetRequestStream. It is the byte count of the
            // encoded body, not a character count.
            request.ContentLength = postData.Length;
            request.ServerCertificateValidationCallback = AcceptAllCertificates;
            try
            {
                // Sending the body and reading the reply are separate steps, so a failure while
                // sending returns early without calling GetResponse.
                using (Stream requestStream = request.GetRequestStream())
                {
                    requestStream.Write(postData, 0, postData.Length);
                }
            }
            catch (WebException exception)
            {
                Logger.Error(exception);
                response = exception.Response as HttpWebResponse;
                if (response == null)
                {
                    throw;
                }
                return response;
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
                // Null is returned here.
                return response;
            }

            try
            {
                response = request.GetResponse() as HttpWebResponse;

            }
            catch (WebException exception)
            {
                Logger.Error(exception);
                response = exception.Response as HttpWebResponse;
                if (response == null)
                {
                    throw;
                }
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
            }
            return response;
        }
        /// <summary>
        /// Abort a webrequest
        /// </summary>
        public void Cancel()
        {
            if (m_request != null)
            {
                // A pending GetResponse on the aborted request ends in a WebException with status
                // RequestCanceled.
                m_request.Abort();
            }
        }
    }
}
