/*
 * Lists four HTTP request verbs as enum values for choosing a method.
 */
namespace CommonClient
{
    public enum HttpMethod
    {
        GET,
        POST,
        PUT,
        DELETE
    }
}
