namespace BestHTTP.SocketIO.Transports
{
    /// <summary>
    /// Transport types the library able to handle.
    /// </summary>
    public enum TransportTypes
    {
        /// <summary>
        /// A communication type that is a series of HTTP requests.
        /// </summary>
        Polling = 0,
        
        /// <summary>
        /// Web Socket connection. Can handle the communication in a fully duplex mode (using the WebSocket library).
        /// </summary>
        WebSocket = 1
    }
}
