/*
 * GetEmailClientAddinSettings wraps a response whose Result holds five boolean switches; each
 * constructor creates the next level.
 */
namespace WebApi.Internal.GetEmailClientAddinSettings
{
    public class Result
    {
        public Result()
        {
            // Sets all five switches to false, the same as the bool default, so a fresh object
            // reports each one off, unlike the true defaults in the product and rights results.
            encryption = certificate = archive = markPrivate = manualArchiving = false;
        }

        public bool encryption { get; set; }
        public bool certificate { get; set; }
        public bool archive { get; set; } 
        public bool markPrivate { get; set; }
        public bool manualArchiving { get; set; }
    }
   
    public class GetEmailClientAddinSettingsResponse : WebApi.Base.Response
    {
        public GetEmailClientAddinSettingsResponse()
        {
            result = new Result();
        }

        public Result result { get; set; }
    }

    public class GetEmailClientAddinSettings
    {
        public GetEmailClientAddinSettings()
        {
            getEmailClientAddinSettingsResponse = new GetEmailClientAddinSettingsResponse();
        }
        public GetEmailClientAddinSettingsResponse getEmailClientAddinSettingsResponse { get; set; }
    }
}
