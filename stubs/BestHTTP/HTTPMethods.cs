// Stand-in for BestHTTP's HTTPMethods: the request's HTTP method.
namespace BestHTTP
{
    public enum HTTPMethods
    {
        Get,
        Post
    }
}
