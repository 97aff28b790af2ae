namespace BestHTTP
{
    /// <summary>
    /// This delegate can be used to set a request header just before it would be sent to the server.
    /// </summary>
    public delegate void OnBeforeHeaderSendDelegate(HTTPRequest req);
}
