/*
 * List form of the search wrappers: SearchList holds a SearchListResponse whose ResultList carries
 * many mail headers instead of one. The constructors build the chain down to an empty list, so a
 * fresh object reports zero headers rather than null.
 */
using System.Collections.Generic;

namespace WebApi.Archive.Search
{
    public class ResultList 
    {
        public ResultList()
        {
            mailHeader = new List<MailHeader>();
        }
        public List<MailHeader> mailHeader { get; set; }
    }

    public class SearchListResponse : WebApi.Base.Response
    {
        public SearchListResponse()
        {
            result = new ResultList();
        }

        public ResultList result { get; set; }
    }

    public class SearchList
    {
        public SearchList()
        {
            searchResponse = new SearchListResponse();
        }
        /// <summary>
        /// Named searchResponse like the single-result wrapper, though its type is
        /// SearchListResponse.
        /// </summary>
        public SearchListResponse searchResponse { get; set; }
    }
}
