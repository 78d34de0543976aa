// Stand-in for Facebook.HttpMethod (Facebook SDK for Unity): the verb of a Graph API call.
namespace Facebook
{
    public enum HttpMethod
    {
        GET,
    }
}
