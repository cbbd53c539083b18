using System;
using System.Net;
using System.Text;
using Custom.Utils;

namespace WebApi
{
    /// <summary>
    /// Class containing all data of an answer to an HTTP Request
    /// </summary>
    public class HttpResponse
    {
        /// <summary>
        /// Returned data of the response to an HttpRequest
        /// </summary>
        public byte[] Data { get; set; }
        /// <summary>
        /// System.Text.Encoding of the Data
        /// </summary>
        public Encoding Encoding { get; set; }
        /// <summary>
        /// HTTP Status Code from response to an HttpRequest
        /// </summary>
        public HttpStatusCode StatusCode { get; set; }
        /// <summary>
        /// Status if HttpRequest could finished successfully
        /// </summary>
        public WebExceptionStatus Status { get; set; }
        /// <summary>
        /// Time from sending HttpRequest until receiving Response
        /// </summary>
        public TimeSpan TotalRequestTime { get; set; }

        /// <summary>
        /// Returns the content of data property in string format using encoding
        /// </summary>
        /// <returns>Content of data property</returns>
        public override string ToString()
        {
            // Milliseconds are rounded and grouped, e.g. 1234.5 prints as "1,235" under an English
            // culture.
            string format = "\r\nHttpStatusCode: {0}\r\nEncoding: {1}\r\nTotalRequestTime: {2:#,0} ms\r\nData: {3}\r\n";
            string data = Encoding.GetString(Data);

            
            // A logger size of 0 logs the whole body. Otherwise the body is cut to that many
            // characters, e.g. size 100 on a 250-character body keeps the first 100.
            return string.Format(format, StatusCode, Encoding, TotalRequestTime.TotalMilliseconds, (ConfigWrapper.ConfigData.Logger.Size == 0 || data.Length<ConfigWrapper.ConfigData.Logger.Size) ? data : data.Substring(0, ConfigWrapper.ConfigData.Logger.Size));
        }
    }
}
