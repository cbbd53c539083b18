namespace WebApi.Archive.Search
{
    /// <summary>
    /// Optional filters and paging of a search. Null or empty filters are not sent.
    /// </summary>
    public class OptionalParams
    {
        /// <summary>
        /// int.MaxValue marks size, limit and page as unset.
        /// </summary>
        public OptionalParams()
        {
            size = limit = page = int.MaxValue;
        }

        public string from { get; set; }
        public string to { get; set; }
        public string subject { get; set; }
        public string body { get; set; }
        public string attachmentName { get; set; }
        /// <summary>
        /// 'in', 'out' or 'both'
        /// </summary>
        public string direction { get; set; }
        /// <summary>
        /// Hits per page
        /// </summary>
        public int size { get; set; }
        /// <summary>
        /// Most hits to return
        /// </summary>
        public int limit { get; set; }
        /// <summary>
        /// Page to return, counted from 1
        /// </summary>
        public int page { get; set; }
    }
}
