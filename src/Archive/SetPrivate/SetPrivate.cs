/*
 * SetPrivate wraps a SetPrivateResponse whose Result carries one string, data; constructors create
 * each level.
 */
namespace WebApi.Archive.SetPrivate
{
    public class Result 
    { 
        /// <summary>
        /// No constructor sets it, so data stays null until assigned.
        /// </summary>
        public string data { get; set; }
    }
    
    public class SetPrivateResponse : WebApi.Base.Response
    {
        public SetPrivateResponse()
        {
            result = new Result();
        }               
    
        public Result result { get; set; }
    }

    public class SetPrivate
    {
        public SetPrivate()
        {
            setPrivateResponse = new SetPrivateResponse();
        }
        public SetPrivateResponse setPrivateResponse { get; set; }
    }

}
