/*
 * GetEnabledProducts wraps a response whose Result has one flag per product area; each constructor
 * creates the next level.
 */
namespace WebApi.GetEnabledProducts
{
    public class Result 
    {
        public Result()
        {
            // All four flags start true, so a fresh object reports every product enabled until a
            // flag is set to false.
            mailfilter = archive = encryption = webfilter = true;
        }

        public bool mailfilter { get; set; }
        public bool archive { get; set; }
        public bool encryption { get; set; }
        public bool webfilter { get; set; }
    }
   
    public class GetEnabledProductsResponse : WebApi.Base.Response
    {
        /// <summary>
        /// A public field rather than a property, unlike most wrappers here, but it is still
        /// created in the constructor.
        /// </summary>
        public Result result;
        public GetEnabledProductsResponse()
        {
            result = new Result();
        }
    }

    public class GetEnabledProducts
    {
        public GetEnabledProducts()
        {
            getEnabledProductsResponse = new GetEnabledProductsResponse();
        }
        public GetEnabledProductsResponse getEnabledProductsResponse { get; set; }
    }
}
