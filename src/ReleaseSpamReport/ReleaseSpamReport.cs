/*
 * ReleaseSpamReport wraps a response whose Result carries one string, data.
 */
namespace WebApi.ReleaseSpamReport
{
    public class Result 
    {
        public string data { get; set; }
    }

    public class ReleaseSpamReportResponse : WebApi.Base.Response
    {
        /// <summary>
        /// A public field created in the constructor; the data inside stays null until assigned.
        /// </summary>
        public Result result;
        public ReleaseSpamReportResponse()
        {
            result = new Result();
        }
    }

    public class ReleaseSpamReport
    {
        public ReleaseSpamReport()
        {
            releaseSpamReportResponse = new ReleaseSpamReportResponse();
        }
        public ReleaseSpamReportResponse releaseSpamReportResponse { get; set; }
    }
}
