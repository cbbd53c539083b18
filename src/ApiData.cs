namespace WebApi
{
    /// <summary>
    /// Data for the web api calls: where the back end is and who logs in
    /// </summary>
    public class ApiData
    {
        /// <summary>
        /// Timeout starts at 100 seconds, the default of HttpWebRequest; 0 would end every request
        /// at once.
        /// </summary>
        public ApiData()
        {
            Timeout = 100000;
        }
        /// <summary>
        /// Base Url of the web api
        /// </summary>
        public string Url { get; set; }
        /// <summary>
        /// Name of the user to log in
        /// </summary>
        public string Username { get; set; }
        /// <summary>
        /// Password of the user to log in
        /// </summary>
        public string Password { get; set; }
        /// <summary>
        /// Timeout for the Web Requests in milliseconds
        /// </summary>
        public int Timeout { get; set; }
    }
}
