namespace WebApi.Archive.Search
{
    /// <summary>
    /// Header of one archived mail as a search returns it. The id is what GetMail, GetMailPlain,
    /// GetBody, GetAttachment and SetPrivate take.
    /// </summary>
    public class MailHeader
    {
        public string id { get; set; }
        public string from { get; set; }
        public string to { get; set; }
        public string subject { get; set; }
        public string date { get; set; }
    }
}
