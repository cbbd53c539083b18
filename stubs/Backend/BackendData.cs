// Stand-in for the product's back end, which can't be had here: the shape of its data file.
using System;
using System.Collections.Generic;
using System.Text;
using WebApi.GetUserRights;

namespace Backend
{
    /// <summary>
    /// Everything the stand-in back end knows, read from its data file
    /// </summary>
    public class BackendData
    {
        public List<Customer> customers { get; set; }
        public List<User> users { get; set; }
    }

    /// <summary>
    /// A user or customer that has a black and a white list
    /// </summary>
    public class ListOwner
    {
        public ListOwner()
        {
            blacklist = new List<string>();
            whitelist = new List<string>();
        }
        public List<string> blacklist { get; set; }
        public List<string> whitelist { get; set; }
    }

    public class Customer : ListOwner
    {
        public string name { get; set; }
        public WebApi.Internal.GetEmailClientAddinSettings.Result addinSettings { get; set; }
    }

    public class User : ListOwner
    {
        public string username { get; set; }
        public string password { get; set; }
        public int uid { get; set; }
        public int type { get; set; }
        public string customer { get; set; }
        public UserRights rights { get; set; }
        public WebApi.GetEnabledProducts.Result products { get; set; }
        public List<QuarantinedMail> quarantine { get; set; }
        public List<Mail> mails { get; set; }
    }

    public class QuarantinedMail
    {
        public string from { get; set; }
        public string subject { get; set; }
    }

    public class MailAttachment
    {
        public string filename { get; set; }
        public string mimetype { get; set; }
        /// <summary>
        /// The file's content in base64
        /// </summary>
        public string content { get; set; }
    }

    public class Mail
    {
        public Mail()
        {
            attachments = new List<MailAttachment>();
        }
        public string id { get; set; }
        public int year { get; set; }
        /// <summary>
        /// 'in' or 'out'
        /// </summary>
        public string direction { get; set; }
        public string from { get; set; }
        public string to { get; set; }
        public string subject { get; set; }
        /// <summary>
        /// RFC 822 date, as the Date header carries it
        /// </summary>
        public string date { get; set; }
        public string text { get; set; }
        public string html { get; set; }
        public List<MailAttachment> attachments { get; set; }
        public bool isPrivate { get; set; }

        /// <summary>
        /// The headers and the text body
        /// </summary>
        public string ToPlainText()
        {
            return Headers() + "\r\n" + text;
        }

        /// <summary>
        /// The whole mail as RFC 822 text with a multipart/mixed body
        /// </summary>
        public string ToMime()
        {
            string boundary = "=_part_" + id;
            var mime = new StringBuilder(Headers());
            mime.AppendFormat("MIME-Version: 1.0\r\nContent-Type: multipart/mixed; boundary=\"{0}\"\r\n\r\n", boundary);
            AppendPart(mime, boundary, "text/plain; charset=utf-8\r\n", text);
            AppendPart(mime, boundary, "text/html; charset=utf-8\r\n", html);
            foreach (MailAttachment attachment in attachments)
            {
                AppendPart(mime, boundary, string.Format("{0}; name=\"{1}\"\r\nContent-Disposition: attachment; filename=\"{1}\"\r\nContent-Transfer-Encoding: base64\r\n", attachment.mimetype, attachment.filename),
                    Convert.ToBase64String(Convert.FromBase64String(attachment.content), Base64FormattingOptions.InsertLineBreaks));
            }
            mime.AppendFormat("--{0}--\r\n", boundary);
            return mime.ToString();
        }

        private string Headers()
        {
            return string.Format("From: {0}\r\nTo: {1}\r\nSubject: {2}\r\nDate: {3}\r\n", from, to, subject, date);
        }

        private static void AppendPart(StringBuilder mime, string boundary, string contentType, string body)
        {
            mime.AppendFormat("--{0}\r\nContent-Type: {1}\r\n{2}\r\n", boundary, contentType, body);
        }
    }
}
