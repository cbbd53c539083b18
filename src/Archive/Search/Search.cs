/*
 * Nests one mail header inside Result, Result inside SearchResponse, and SearchResponse inside
 * Search. Each constructor creates its child, so a new Search can be followed down to mailHeader
 * without null checks unless a setter replaces a level.
 */
namespace WebApi.Archive.Search
{
    public class Result 
    {
        public Result()
        {
            mailHeader = new MailHeader();
        }
        public MailHeader mailHeader { get; set; }
    }

    public class SearchResponse : WebApi.Base.Response
    {
        public SearchResponse()
        {
            result = new Result();
        }

        public Result result { get; set; }
    }

    public class Search
    {
        public Search()
        {
            searchResponse = new SearchResponse();
        }
        public SearchResponse searchResponse { get; set; }
    }
}
