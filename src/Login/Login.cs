/*
 * Login wraps a LoginResponse whose Result carries a Username (text plus a numeric uid), a token
 * string and an integer type.
 */
namespace WebApi.Login
{
    public class Username
    {
        public string content { get; set; }
        public int uid { get; set; }
    }

    public class Result 
    {
        /// <summary>
        /// No constructor creates it, so username is null until assigned; check it before reading
        /// content or uid.
        /// </summary>
        public Username username { get; set; }
        public string token { get; set; }

        public int type { get; set; }

    }

    public class LoginResponse : WebApi.Base.Response
    {
        public LoginResponse()
        {
            result = new Result();
        }

        public Result result { get; set; }
    }

    public class Login
    {
        public Login()
        {
            loginResponse = new LoginResponse();
        }
        public LoginResponse loginResponse { get; set; }
    }
}
