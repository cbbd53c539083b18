/*
 * Plain shared shapes: a token and response pair, an error with a code, texts and a parameter
 * list, and a status with text and a numeric code.
 */
using System.Collections.Generic;

namespace WebApi.Base 
{
    public class Parameter        
    {
        public Parameter()
        {
        }
        public string token { get; set; }
        public string response { get; set; }
    }

    public class Error 
    {
        public int code { get; set; }
        public string text { get; set; }
        public string runtime { get; set; }
        public string Internal { get; set; }
        /// <summary>
        /// No constructor creates this list, so it is null until assigned.
        /// </summary>
        public List<string> parameter { get; set; }
    }

    public class Status 
    {
        public string content { get; set; }
        public int code { get; set; }
    }

}
