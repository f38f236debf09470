namespace CommonClient
{
    /// <summary>
    /// Marks a class as a JSON request or reply body. GetHttpsResponse sends an IHttpBody as JSON,
    /// and ClassResponseHandler reads a reply into one.
    /// </summary>
    public interface IHttpBody
    {
    }
}
