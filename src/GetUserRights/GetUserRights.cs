/*
 * GetUserRights wraps a response whose Result holds a UserRights set of nullable permission flags.
 * Constructors create each level, so a fresh GetUserRights reaches userRights without nulls.
 */
using System.Web;

namespace WebApi.GetUserRights
{
    public class UserRights 
    {
        public UserRights()
        {
            // All eleven flags start true, so a new UserRights grants every right until a flag is
            // set to false or null.
            hasGrpTabMail = hasGrpNewMail = hasArchive = hasEncryption = hasSigning =
                hasSpamReport = hasInfoReport = hasReportRequest = hasBlacklist =
                hasWhitelist = hasSendToArchive = true;
        }

        /// <summary>
        /// Nullable, so each flag has three states, true, false, or null once null is assigned, and
        /// readers must handle null.
        /// </summary>
        public bool? hasGrpTabMail { get; set; }
        public bool? hasGrpNewMail { get; set; }
        public bool? hasArchive { get; set; }
        public bool? hasEncryption { get; set; }
        public bool? hasSigning { get; set; }
        public bool? hasSpamReport { get; set; }
        public bool? hasInfoReport { get; set; }
        public bool? hasReportRequest { get; set; }
        public bool? hasBlacklist { get; set; }
        public bool? hasWhitelist { get; set; }
        public bool? hasSendToArchive { get; set; }
    }
    
    public class Result 
    {
        public Result()
        {
            userRights = new UserRights();
        }

        public UserRights userRights { get; set; }
    }
   
    public class GetUserRightsResponse : WebApi.Base.Response
    {
        public GetUserRightsResponse()
        {
            result = new Result();
        }

        public Result result { get; set; }
    }

    public class GetUserRights
    {
        public GetUserRights()
        {
            getUserRightsResponse = new GetUserRightsResponse();
        }
        public GetUserRightsResponse getUserRightsResponse { get; set; }
    }
}
