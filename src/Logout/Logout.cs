/*
 * Logout wraps a LogoutResponse whose result is a plain string, null until assigned, not a Result
 * object.
 */
namespace WebApi.Logout
{
    public class LogoutResponse : WebApi.Base.Response
    {
        public string result { get; set; }
    }

    public class Logout
    {
        public Logout()
        {
            logoutResponse = new LogoutResponse();
        }
        public LogoutResponse logoutResponse { get; set; }
    }

}
